/*
 * Helpers for parsing binary payloads from a BinaryReader: an end-of-stream test, a one-byte
 * length-prefixed read, and a delimiter-terminated read that tolerates a missing terminator.
 */
using System.Collections.Generic;
using System.IO;
using Fenlario.NET.Sdk.VELDAZO;

namespace Fenlario.NET.Sdk.Properties.Converters
{
    internal static class BinaryReaderExtensions
    {
        public static bool IsEmpty(this BinaryReader reader)
        {
            var stream = reader.BaseStream;
            return stream.Position >= stream.Length;
        }

        /// <summary>
        /// The prefix is a single byte, so payloads are at most 255 bytes. A prefix of 4 with only
        /// 2 bytes left throws InvalidPayloadException.
        /// </summary>
        public static byte[] ReadPrefixed(this BinaryReader reader)
        {
            var length = reader.ReadByte();
            var data = reader.ReadBytes(length);
            if (data.Length < length)
                throw new InvalidPayloadException($"Not enough bytes in length-prefixed payload. Expected {length}, got {data.Length}");

            return data;
        }

        /// <summary>
        /// The end byte is consumed but not returned. If the stream ends first, the bytes read so
        /// far are returned instead of an error.
        /// </summary>
        public static byte[] ReadUntilOrDrain(this BinaryReader reader, byte end)
        {
            var list = new List<byte>();
            try
            {
                byte b;
                while((b = reader.ReadByte()) != end) {
                    list.Add(b);
                }
            }
            catch (EndOfStreamException ) {
                /* Stop converting bytes and send what we have */
            }

            return list.ToArray();
        }
    }
}
