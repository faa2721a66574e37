using System;
using System.Collections.Generic;
using System.Linq;

namespace GNAudio.CommandLineParser
{
    /// <summary>
    /// Arguments that are no option of the chosen command.
    /// </summary>
    public class UnknownArgumentException : Exception
    {
        internal UnknownArgumentException(IEnumerable<string> unknownArguments)
            : base("Unknown arguments: " + string.Join(", ", unknownArguments))
        {
            this.UnknownArguments = unknownArguments.ToArray();
        }

        public string[] UnknownArguments { get; }
    }
}
