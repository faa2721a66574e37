using System;

namespace GNAudio.CommandLineParser.ParameterAttributes
{
    /// <summary>
    /// A bool option that takes no value: <c>-name</c> sets it to <c>true</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SwitchAttribute : Attribute
    {
        public SwitchAttribute(params string[] names)
        {
            this.Names = names;
        }

        internal string[] Names { get; }

        public string Description { get; set; }
    }
}
