using System;

namespace GNAudio.CommandLineParser.ParameterAttributes
{
    /// <summary>
    /// An option that takes the next argument as its value: <c>-name value</c>. Array properties take the option repeatedly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ParameterAttribute : Attribute
    {
        public ParameterAttribute(params string[] names)
        {
            this.Names = names;
        }

        internal string[] Names { get; }

        public string Description { get; set; }
    }
}
