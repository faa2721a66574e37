using System;

namespace GNAudio.CommandLineParser.ParameterAttributes
{
    /// <summary>
    /// The option works but is left out of the help text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class HiddenAttribute : Attribute
    {
    }
}
