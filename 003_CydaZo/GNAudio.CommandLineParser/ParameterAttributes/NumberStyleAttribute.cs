using System;
using System.Globalization;

namespace GNAudio.CommandLineParser.ParameterAttributes
{
    /// <summary>
    /// How a number parameter is read. With <see cref="NumberStyles.HexNumber"/> a leading <c>0x</c> is allowed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NumberStyleAttribute : Attribute
    {
        public NumberStyleAttribute(NumberStyles style)
        {
            this.Style = style;
        }

        internal NumberStyles Style { get; }
    }
}
