using System;

namespace GNAudio.CommandLineParser.ParameterAttributes
{
    /// <summary>
    /// A property whose type holds more options. It is always created, and its options are parsed as if they were
    /// declared beside it. <see cref="Description"/> heads them in the help text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ParameterGroupAttribute : Attribute
    {
        public string Description { get; set; }
    }
}
