/*
 * Wraps an ordered list of property values as one array value that can be enumerated, compared
 * element by element in order, hashed from its members and printed as a bracketed, comma-separated
 * list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Fenlario.NET.Sdk.Properties {
    public class ArrayPropertyValue : PropertyValue, IEnumerable<PropertyValue> {
        private readonly IReadOnlyList<PropertyValue> members;
        public ArrayPropertyValue(IReadOnlyList<PropertyValue> members) {
            this.members = members;
        }
        public ArrayPropertyValue(params PropertyValue[] members) : this((IReadOnlyList<PropertyValue>)members) {
        }
        public IEnumerator<PropertyValue> GetEnumerator() {
            return members.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
        public override bool Equals(PropertyValue other) {
            return Equals(other as ArrayPropertyValue);
        }
        public bool Equals(ArrayPropertyValue other) {
            // A null argument, or an argument that is not an array value when reached through
            // Equals(PropertyValue), gives false. Checking the counts first keeps the loop's index
            // inside both lists.
            if (other == null || other.members.Count != members.Count)
                return false;
            for (var i = 0; i < members.Count; i++)
                if (!members[i].Equals(other.members[i]))
                    return false;
            return true;
        }
        public override int GetHashCode() {
            // The hash depends on order: each step multiplies the running value and adds the next
            // member's hash. An empty array hashes to the seed 1383783056.
            return members.Aggregate(1383783056, (hashCode, member) => hashCode * -1521134295 + member.GetHashCode());
        }
        public override string ToString() {
            return "[" + string.Join(", ", members.Select((m) => m.ToString())) + "]";
        }
    }
}
