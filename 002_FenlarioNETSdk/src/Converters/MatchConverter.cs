/*
 * Provides a read-only converter that consumes one byte and checks it against an expected value. A
 * mismatch returns null, which makes enclosing object and list converters give up their whole
 * result.
 */
using System.IO;
using System.Text.Json.Nodes;
using NullableNode = System.Text.Json.Nodes.JsonNode;

namespace Fenlario.NET.Sdk.Properties.Converters
{
    internal class MatchConverter : IByteConverter
    {
        private readonly NullableNode jsonSrc;
        private readonly byte value;

        public MatchConverter(byte value, NullableNode json)
        {
            this.value = value;
            this.jsonSrc = json;
        }

        public JsonNode Deserialize(BinaryReader buffer)
        {
            // The byte is consumed even when it does not match, and ReadByte throws
            // EndOfStreamException on an empty stream.
            var read = buffer.ReadByte();
            return read != value ? null : JsonValue.Create(value);
        }

        /// <summary>
        /// Every call throws, so a match converter can only appear in definitions that are read.
        /// </summary>
        public void Serialize(NullableNode value, BinaryWriter buffer)
        {
            throw new PropertyValidationException("Cannot serialize a match converter. " +
                                                  "You're likely using a match converter in a write operation. " +
                                                  "This means that you probably have an error in your property definition.",
                jsonSrc);
        }
    }
}
