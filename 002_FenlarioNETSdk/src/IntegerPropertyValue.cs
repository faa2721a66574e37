/*
 * Holds an immutable 32-bit integer property value that equals only another integer value with the
 * same number. It prints with the invariant culture, so the text does not depend on the current
 * locale.
 */
using System.Globalization;

namespace Fenlario.NET.Sdk.Properties {
    public class IntegerPropertyValue : PropertyValue {
        public IntegerPropertyValue(int value) {
            Value = value;
        }
        public int Value { get; }
        public override bool Equals(PropertyValue other) {
            return other is IntegerPropertyValue intObj && intObj.Value == Value;
        }
        public override int GetHashCode() {
            return Value.GetHashCode();
        }
        public override string ToString() {
            return Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
