using System;
using System.Buffers.Binary;

namespace Fenlario.NET.Sdk.Utilities
{
    /// <summary>
    /// Reads and writes integers as bytes.
    /// </summary>
    internal static class BitTranslator
    {
        /// <summary>
        /// Reads the little-endian unsigned 16-bit value at <paramref name="offset"/>.
        /// </summary>
        public static ushort ReadLittleEndianUInt16(byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadUInt16LittleEndian(bytes.AsSpan(offset));
        }

        /// <summary>
        /// Writes the value as two little-endian bytes.
        /// </summary>
        public static byte[] WriteLittleEndian(short value)
        {
            var bytes = new byte[sizeof(short)];
            BinaryPrimitives.WriteInt16LittleEndian(bytes, value);
            return bytes;
        }
    }
}
