/*
 * Adapts an IByteConverter's reader and writer methods to byte arrays. Deserialization wraps the
 * bytes in a memory stream. TryDeserialize turns any exception into null. Serialization writes
 * into a memory stream and returns its contents.
 */
using System.IO;
using System.Text.Json.Nodes;

namespace Fenlario.NET.Sdk.Properties {
    internal static class ByteConverterExtensions {
        public static JsonNode Deserialize(this IByteConverter converter, byte[] bytes) {
            using (var reader = new BinaryReader(new MemoryStream(bytes))) {
                return converter.Deserialize(reader);
            }
        }
        public static JsonNode TryDeserialize(this IByteConverter converter, byte[] bytes) {
            try {
                return converter.Deserialize(bytes);
            } catch {
                // Every exception becomes null, so a failure cannot be told apart from a converter
                // that returns null.
                return null;
            }
        }
        public static byte[] Serialize(this IByteConverter converter, JsonNode value) {
            var ms = new MemoryStream();
            using (var writer = new BinaryWriter(ms)) {
                converter.Serialize(value,writer);
                // The bytes are copied out before the using block disposes the writer.
                return ms.ToArray();
            }
        }
    }
}
