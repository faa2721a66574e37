/*
 * Wraps any JSON node as a property value that is compared by deep structural equality. The hash
 * uses only the node's value kind, so structurally equal nodes hash alike, and a null node hashes
 * to zero.
 */
using System.Text.Json.Nodes;

namespace Fenlario.NET.Sdk.Properties {
    public class JsonPropertyValue : PropertyValue {
        public JsonPropertyValue(JsonNode value) {
            Value = value;
        }
        public JsonNode Value { get; }
        public override bool Equals(PropertyValue other) {
            return other is JsonPropertyValue json && JsonNode.DeepEquals(json.Value, Value);
        }
        public override int GetHashCode() {
            return Value?.GetValueKind().GetHashCode() ?? 0;
        }
        public override string ToString() {
            return Value?.ToString() ?? "null";
        }
    }
}
