/*
 * Reads and writes a sequence of elements with one element converter, in one of three modes: a
 * fixed element count, a count taken from a leading byte, or no count at all, where reading
 * continues until the stream is empty. Both public constructors funnel into the private one, so a
 * fixed length always comes without a length prefix.
 */
using System.IO;
using System.Text.Json.Nodes;
using JsonArray = System.Text.Json.Nodes.JsonArray;
using NullableNode = System.Text.Json.Nodes.JsonNode;

namespace Fenlario.NET.Sdk.Properties.Converters
{
    internal class ListConverter : IByteConverter
    {
        private readonly NullableNode jsonSrc;
        private readonly IByteConverter converter;
        private readonly bool isLengthPrefixed;
        private readonly int? fixedLength;

        public ListConverter(IByteConverter converter, int fixedLength, NullableNode json) : this(converter, false, fixedLength, json)
        {
        }

        public ListConverter(IByteConverter converter, bool isLengthPrefixed, NullableNode json) : this(converter, isLengthPrefixed, null, json)
        {
        }

        private ListConverter(IByteConverter converter, bool isLengthPrefixed, int? fixedLength, NullableNode json)
        {
            this.converter = converter;
            this.isLengthPrefixed = isLengthPrefixed;
            this.fixedLength = fixedLength;
            jsonSrc = json;
        }

        public JsonNode Deserialize(BinaryReader buffer)
        {
            var list = new JsonArray {};
            var count = 0;
            int? expectedCount = fixedLength;

            if (isLengthPrefixed)
            {
                if(buffer.IsEmpty()) throw new PropertyValidationException("Payload is empty, at:", jsonSrc);
                // The prefix is a single unsigned byte, so a prefixed list holds at most 255
                // elements.
                expectedCount = buffer.ReadByte() & 0xFF;
            }

            // The loop stops at the end of the stream or once the expected count is reached.
            // Without an expected count, count stays 0 and only the end of the stream stops it.
            while (!buffer.IsEmpty() && !(expectedCount.HasValue && count == expectedCount.Value))
            {
                var value = converter.Deserialize(buffer);
                // One element failing to match makes the whole list null.
                if (value == null) return null;
                // Read a clone as we don't want the root to be owned by multiple parents
                list.Add(JsonNode.Parse(value.ToJsonString()));
                if (expectedCount != null)
                {
                    ++count;
                }
            }

            // Example: a prefix of 3 followed by bytes for only 2 elements ends the loop on an
            // empty buffer with count 2, and the read fails with "got 2/3".
            if (expectedCount.HasValue && count != expectedCount.Value)
            {
                throw new PropertyValidationException($"Missing list elements, got {count}/{expectedCount.Value}",jsonSrc);
            }

            return list;
        }

        public void Serialize(NullableNode value, BinaryWriter buffer)
        {
            
            JsonArray array;
            try
            {
                array = value.AsArray();
            }
            catch (System.InvalidOperationException)
            {
                throw new PropertyValidationException("Node was not a JSON object", jsonSrc);
            }

            // The prefix is the element count cast to a byte, so counts above 255 wrap around.
            if (isLengthPrefixed)
                buffer.Write((byte) array.Count);
            
            foreach (var item in array)
                buffer.Write(converter.Serialize(item));
        }
    }
}
