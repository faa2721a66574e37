/*
 * Reads and writes UTF-8 strings in two payload layouts: a leading byte count, or bytes ended by a
 * zero byte.
 */
using System;
using System.Linq;
using System.Text;

namespace Fenlario.NET.Sdk.VELDAZO.Serialization
{
    internal static class StringSerialization
    {
        public static string ParseLengthPrefixedString(GnpPacket packet) => ParseLengthPrefixedString(packet.Payload);

        public static string ParseLengthPrefixedString(byte[] data)
        {
            // The prefix counts UTF-8 bytes, not characters. A prefix of zero is allowed here,
            // unlike in ListSerialization. Any bytes after the counted ones are ignored.
            var expectedLength = data[0];
            var actualLength = data.Length - 1;

            if (actualLength < expectedLength)
            {
                throw new InvalidPayloadException(
                    $"Expected length: {expectedLength}, actual: {actualLength}");
            }

            var filteredBytes = data.Skip(1).Take(expectedLength).ToArray();
            return Encoding.UTF8.GetString(filteredBytes);
        }

        public static string ParseNullTerminatedString(byte[] bytes)
        {
            // Reading stops at the first zero byte; if there is none, the whole payload is
            // decoded.
            var filteredBytes = bytes.TakeWhile(x => x != 0).ToArray();
            return Encoding.UTF8.GetString(filteredBytes);
        }

        public static string ParseNullTerminatedString(GnpPacket packet) => ParseNullTerminatedString(packet.Payload);

        public static byte[] SerializeLengthPrefixedString(string data)
        {
            var dataBytes = Encoding.UTF8.GetBytes(data);
            var bytes = new byte[dataBytes.Length + 1];

            // The limit of 56 includes the prefix byte, so the string may take at most 55 UTF-8
            // bytes. This is also what keeps the byte cast below from wrapping.
            if (bytes.Length > 56)
            {
                throw new InvalidPayloadException("UTF-8 representation out of bounds (56)");
            }

            bytes[0] = (byte) dataBytes.Length;
            
            if (dataBytes.Length != 0)
            {
                Array.Copy(dataBytes, 0, bytes, 1, dataBytes.Length);
            }
            
            return bytes;
        }

        public static byte[] SerializeNullTerminatedString(string data)
        {
            if (data.Length == 0)
            {
                // An empty string becomes a lone zero byte.
                return new byte[1];
            }

            // A terminator is added only if the last char is not already '\0', so a caller's own
            // terminator is not doubled.
            if (data[data.Length - 1] != 0)
            {
                data = data + "\0";
            }

            var dataBytes = Encoding.UTF8.GetBytes(data);

            // The check counts UTF-8 bytes, terminator included, so the content may take at most
            // 56 bytes.
            if (dataBytes.Length > 57)
            {
                throw new InvalidPayloadException("Provided string must be less than 57 characters long");
            }

            return dataBytes;
        }
    }
}
