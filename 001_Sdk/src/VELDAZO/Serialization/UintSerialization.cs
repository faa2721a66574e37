/*
 * Little-endian conversion between payload bytes and 8- or 16-bit unsigned numbers.
 */
using Fenlario.NET.Sdk.Utilities;

namespace Fenlario.NET.Sdk.VELDAZO.Serialization
{
    internal static class UintSerialization
    {
        /// <summary>
        /// Returns the ushort widened to int.
        /// </summary>
        public static int ParseUint16(GnpPacket buffer) =>
            ParseUint16(buffer.Payload);

        public static ushort ParseUint16(byte[] bytes) =>
            BitTranslator.ReadLittleEndianUInt16(bytes, 0);

        /// <summary>
        /// The cast keeps only the low 8 bits, so 300 becomes 44.
        /// </summary>
        public static byte[] SerializeUint8(int number) => new[] {(byte) number};

        /// <summary>
        /// The cast to short keeps only the low 16 bits.
        /// </summary>
        public static byte[] SerializeUint16(int number) => BitTranslator.WriteLittleEndian((short)number);
    }
}
