using System;

namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// Extension methods for byte arrays.
    /// </summary>
    internal static class ByteArrayExtensions
    {
        /// <summary>
        /// Formats the bytes as upper-case hexadecimal digits, two per byte (empty for null).
        /// </summary>
        public static string ToHex(this byte[] bytes)
        {
            return bytes == null ? string.Empty : Convert.ToHexString(bytes);
        }
    }
}
