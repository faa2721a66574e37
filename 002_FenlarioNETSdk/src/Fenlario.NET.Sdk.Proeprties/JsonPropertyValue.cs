using System.Text.Json.Nodes;

namespace Fenlario.NET.Sdk.Properties {
    public class JsonPropertyValue : PropertyValue {
        public JsonPropertyValue(JsonNode value) {
            Value = value;
        }
        public JsonNode Value { get; }
        public override bool Equals(PropertyValue other) {
            return other is JsonPropertyValue json && json.Value.Equals(Value);
        }
        public override int GetHashCode() {
            return Value.GetHashCode();
        }
        public override string ToString() {
            return Value.ToString();
        }
    }
}
