/*
 * Converts fixed-width integers between bytes and JSON numbers, in either byte order, signed or
 * unsigned. Reading assembles the bytes into a long and sign-extends when asked. Writing emits the
 * low sizeBytes bytes of the value.
 */
using System.IO;
using System.Text.Json.Nodes;
using NullableNode = System.Text.Json.Nodes.JsonNode;

namespace Fenlario.NET.Sdk.Properties.Converters
{
    internal class NumberConverter : IByteConverter
    {
        private readonly NullableNode jsonSrc;
        private readonly int sizeBytes;
        private readonly bool isSigned;
        private readonly bool isLittleEndian;

        public NumberConverter(int sizeBytes, bool isSigned, bool isLittleEndian, NullableNode json)
        {
            this.sizeBytes = sizeBytes;
            this.isSigned = isSigned;
            this.isLittleEndian = isLittleEndian;
            this.jsonSrc = json;
        }

        public JsonNode Deserialize(BinaryReader buffer)
        {
            var rawValue = buffer.ReadBytes(sizeBytes);
            if (rawValue.Length != sizeBytes)
            {
                throw new PropertyValidationException(
                    $"buffer too short for integer read ({rawValue.Length}/{sizeBytes})",jsonSrc);
            }

            return Bytes2Int(rawValue, isSigned, isLittleEndian);
        }

        public void Serialize(NullableNode value, BinaryWriter buffer)
        {
            buffer.Write(Int2Bytes(value.AsLong(jsonSrc), sizeBytes, isLittleEndian));
        }

        private static NullableNode Bytes2Int(byte[] buf, bool signed, bool isLittleEndian)
        {
            long value = 0;
            var i = 0;
            for (var n = buf.Length; i < n; ++i)
            {
                // For bit position 8·i, little-endian takes buf[i] and big-endian takes
                // buf[n-1-i]. Example: big-endian {0x01, 0x02} gives 0x02 at i=0 and 0x01 << 8 at
                // i=1, so 0x0102 = 258.
                value |= (long) buf[isLittleEndian ? i : (n - 1 - i)] << (8 * i);
            }

            // When the top bit of the read width is set, the remaining higher bytes are filled
            // with 0xFF. Example: a signed 1-byte 0xFE has bit 7 set, so it becomes -2.
            if (signed && ((value & (1L << ((i * 8) - 1))) != 0))
            {
                for (; i < 8; ++i)
                {
                    value |= 0xFFL << (i * 8);
                }
            }

            // Unsigned results are exposed as ulong, so 8-byte values with the top bit set stay
            // positive.
            return signed ? (NullableNode) value : (ulong) value;
        }

        private static byte[] Int2Bytes(long v, int nBytes, bool isLittleEndian) 
        {
            var bytes = new byte[nBytes];
            for (var i = 0; i < nBytes; i++)
            {
                // Bits above nBytes bytes are dropped. Example: 300 (0x12C) written in one byte
                // becomes 0x2C.
                bytes[isLittleEndian ? i : nBytes - 1 - i] = (byte) ((v >> (8 * i)) & 0xFF);
            }
            return bytes;
        }
    }
}
