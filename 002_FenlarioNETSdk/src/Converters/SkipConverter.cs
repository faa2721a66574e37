/*
 * Provides a read-only converter that consumes a fixed number of bytes and returns them as a JSON
 * array of byte values.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using NullableNode = System.Text.Json.Nodes.JsonNode;

namespace Fenlario.NET.Sdk.Properties.Converters
{
    internal class SkipConverter : IByteConverter
    {
        private readonly NullableNode jsonSrc;
        private readonly int byteCount;

        public SkipConverter(int byteCount, NullableNode json)
        {
            this.byteCount = byteCount;
            this.jsonSrc = json;
        }

        public JsonNode Deserialize(BinaryReader buffer)
        {
            var raw = buffer.ReadBytes(byteCount);
            // ReadBytes returns fewer bytes at the end of the stream instead of throwing, so a
            // short read is detected here.
            if(raw.Length < byteCount)
            {
                throw new PropertyValidationException($"Cannot skip {byteCount} bytes, as only {raw.Length} are available. "
                                                      +"This usually means that there is an error in the jsonObject including the skip converter.",jsonSrc);
            }
            // The skipped bytes are still returned. Inside a jsonObject, a field named "_" drops
            // them from the result.
            var arr = raw.Select(b => JsonValue.Create(b)).ToArray();
            return new JsonArray(arr);
        }

        /// <summary>
        /// Every call throws, so a skip converter can only appear in definitions that are read.
        /// </summary>
        public void Serialize(NullableNode value, BinaryWriter buffer)
        {
            throw new PropertyValidationException("Cannot serialize a skip converter. " +
                                                  "You're likely using a skip converter in a write operation. " +
                                                  "This means that you probably have an error in your property definition.",
                jsonSrc);
        }
    }
}
