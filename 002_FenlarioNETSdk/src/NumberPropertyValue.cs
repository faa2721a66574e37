/*
 * Property value holding a single double, compared exactly and printed culture-independently.
 */
using System.Globalization;

namespace Fenlario.NET.Sdk.Properties
{
    public class NumberPropertyValue : PropertyValue
    {
        public NumberPropertyValue(double value)
        {
            Value = value;
        }

        public double Value { get; }

        public override bool Equals(PropertyValue other)
        {
            // Exact == comparison: NaN never equals itself, and 0.1 + 0.2 does not equal 0.3.
            return other is NumberPropertyValue valueCast && valueCast.Value == Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            // Invariant culture keeps the decimal point fixed: 1.5 prints as "1.5" even under a
            // culture that writes "1,5".
            return Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
