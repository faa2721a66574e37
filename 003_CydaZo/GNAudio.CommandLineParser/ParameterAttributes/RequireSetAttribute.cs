using System;

namespace GNAudio.CommandLineParser.ParameterAttributes
{
    /// <summary>
    /// At least one of the options marked with the same set name must be given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RequireSetAttribute : Attribute
    {
        public RequireSetAttribute(string setName)
        {
            this.SetName = setName;
        }

        internal string SetName { get; }
    }
}
