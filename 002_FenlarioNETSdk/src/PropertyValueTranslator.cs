/*
 * Converts JSON nodes to PropertyValue subclasses and back. On the way in, an optional value
 * schema decides between integer and number.
 */
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Json.Schema;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// Translates between the JSON values of the operations and <see cref="PropertyValue"/>s.
    /// </summary>
    internal class PropertyValueTranslator
    {
        /// <summary>
        /// Translates a JSON value; an integral number is an <see cref="IntegerPropertyValue"/> unless the value
        /// schema (which may be null) says "number", a string is a <see cref="JsonPropertyValue"/>.
        /// </summary>
        public PropertyValue ToPropertyValue(JsonNode value, JsonSchema schema)
        {
            switch (value?.GetValueKind())
            {
                // A null node, which is how System.Text.Json represents JSON null, becomes a null
                // value.
                case null:
                    return null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return new BooleanPropertyValue(value.GetValue<bool>());
                case JsonValueKind.Number:
                    // The raw JSON text must parse as an Int32. For example, "3" gives
                    // IntegerPropertyValue, while "3.0", "1e3" and "3000000000" give
                    // NumberPropertyValue. A schema whose type is "number" forces
                    // NumberPropertyValue even for "3".
                    return int.TryParse(value.ToJsonString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var integer) && !IsNumberSchema(schema)
                        ? new IntegerPropertyValue(integer)
                        : new NumberPropertyValue(value.AsDouble(value));
                case JsonValueKind.Array:
                    // Nested items and object members get no schema, so integral numbers inside
                    // them always become IntegerPropertyValue.
                    return new ArrayPropertyValue(value.AsArray().Select(item => ToPropertyValue(item, null)).ToArray());
                case JsonValueKind.Object:
                    return new ObjectPropertyValue(value.AsObject().ToDictionary(p => p.Key, p => ToPropertyValue(p.Value, null)));
                default:
                    // Strings and any other kinds are kept as a cloned node. A JsonNode can have
                    // only one parent, so the clone stays usable outside this tree.
                    return new JsonPropertyValue(value.Clone());
            }
        }

        public JsonNode ToJsonValue(PropertyValue value)
        {
            // Unmatched PropertyValue subclasses, and null, give null.
            return value switch
            {
                BooleanPropertyValue boolean => JsonValue.Create(boolean.Value),
                IntegerPropertyValue integer => JsonValue.Create(integer.Value),
                NumberPropertyValue number => JsonValue.Create(number.Value),
                ArrayPropertyValue array => new JsonArray(array.Select(ToJsonValue).ToArray()),
                ObjectPropertyValue obj => new JsonObject(obj.Properties.ToDictionary(p => p.Name, p => ToJsonValue(p.Value))),
                JsonPropertyValue json => json.Value.Clone(),
                _ => null
            };
        }

        private static bool IsNumberSchema(JsonSchema schema)
        {
            var element = schema?.ToJsonElement();
            // Only a single string type counts. A type array such as ["number","null"] is not
            // treated as a number schema.
            return element?.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty("type", out var type) &&
                   type.ValueKind == JsonValueKind.String && type.GetString() == "number";
        }
    }
}
