/*
 * Converts strings using the configured encoding. When writing, an optional one-byte length prefix
 * and an optional trailing zero byte are added. When reading with a prefix, only the prefixed
 * bytes are handed to ReadString.
 */
using System.IO;
using System.Text;
using System.Text.Json.Nodes;
using NullableNode = System.Text.Json.Nodes.JsonNode;

namespace Fenlario.NET.Sdk.Properties.Converters
{
    internal class StringConverter : IByteConverter
    {
        private readonly bool isNullTerminated;
        private readonly bool isLengthPrefixed;
        private readonly Encoding encoding;

        public StringConverter(bool isNullTerminated, bool isLengthPrefixed, Encoding encoding)
        {
            this.isNullTerminated = isNullTerminated;
            this.isLengthPrefixed = isLengthPrefixed;
            this.encoding = encoding;
        }

        public JsonNode ReadString(BinaryReader buffer)
        {
            // Decodes the bytes returned by ReadUntilOrDrain with 0 as its argument. Reading takes
            // the same path whatever isNullTerminated is set to.
            return encoding.GetString(buffer.ReadUntilOrDrain(0));
        }

        public JsonNode Deserialize(BinaryReader buffer)
        {
            if (!isLengthPrefixed)
                return ReadString(buffer);
            // The prefixed bytes get their own reader, so string reading is confined to them and
            // cannot run into the bytes of following fields.
            var prefixed = buffer.ReadPrefixed();
            using (var reader = new BinaryReader(new MemoryStream(prefixed)))
            {
                return ReadString(reader);
            }
        }

        public void Serialize(NullableNode value, BinaryWriter buffer)
        {
            var rawBytes = encoding.GetBytes((string) value);
            if (isLengthPrefixed)
                buffer.Write((byte) (rawBytes.Length + (isNullTerminated ? 1 : 0)));
            buffer.Write(rawBytes);
            if (isNullTerminated)
                buffer.Write((byte) 0);
        }
    }
}
