using System;

namespace GNAudio.CommandLineParser
{
    /// <summary>
    /// A required option, a required set of options or the value of a parameter is missing. The message names what is missing.
    /// </summary>
    public class MissingParameterException : Exception
    {
        internal MissingParameterException(string message)
            : base(message)
        {
        }
    }
}
