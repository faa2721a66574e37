/*
 * Holds an immutable boolean property value with shared True and False instances. It equals only
 * another boolean value with the same flag and prints as lowercase "true" or "false".
 */
namespace Fenlario.NET.Sdk.Properties {
    public class BooleanPropertyValue : PropertyValue {
        public static BooleanPropertyValue     True              { get; } = new BooleanPropertyValue(true);
        public static BooleanPropertyValue     False             { get; } = new BooleanPropertyValue(false);
        public BooleanPropertyValue(bool value) {
            Value = value;
        }
        public bool Value { get; }
        public override bool Equals(PropertyValue other) {
            return other is BooleanPropertyValue boolObj && boolObj.Value == Value;
        }
        public override int GetHashCode() {
            return Value.GetHashCode();
        }
        public override string ToString() {
            // bool.ToString gives "True" or "False", so the text is lowercased to match the JSON
            // literals.
            return Value.ToString().ToLowerInvariant();
        }
    }
}
