using System;

namespace GNAudio.CommandLineParser.ParameterAttributes
{
    /// <summary>
    /// The option must be given. A command other than the default one is chosen when its required options are given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RequiredAttribute : Attribute
    {
    }
}
