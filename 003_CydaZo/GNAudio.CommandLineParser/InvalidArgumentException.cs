using System;

namespace GNAudio.CommandLineParser
{
    /// <summary>
    /// The value given to a parameter cannot be converted to the parameter's type. The message says why.
    /// </summary>
    public class InvalidArgumentException : Exception
    {
        internal InvalidArgumentException(string usedSwitch, string argumentValue, string message)
            : base(message)
        {
            this.UsedSwitch = usedSwitch;
            this.ArgumentValue = argumentValue;
        }

        /// <summary>
        /// The parameter name as given, without the leading '-'.
        /// </summary>
        public string UsedSwitch { get; }

        public string ArgumentValue { get; }
    }
}
