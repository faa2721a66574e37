/*
 * Provides static transforms between JSON value shapes: scaling, bit-field extraction, translation
 * between integers and named keys, and per-item mapping of arrays. Each method takes jsonSrc only
 * so that a PropertyValidationException can point at the definition that caused the failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.ToolsAndHelpers;
using NullableNode = System.Text.Json.Nodes.JsonNode;

namespace Fenlario.NET.Sdk.Properties.Converters
{
    internal static class JsonConverters
    {
       internal static NullableNode Scale(NullableNode value, double factor, NullableNode jsonSrc)
        {
            return JsonValue.Create(value.AsDouble(jsonSrc) * factor);
        }

        /// <summary>
        /// Shifts right by offset, then keeps the low bitCount bits. Example: value 180
        /// (0b10110100), offset 2, bitCount 3 gives 180 &gt;&gt; 2 = 45 (0b101101), mask 7, result
        /// 5.
        /// </summary>
        internal static NullableNode BitmaskExtract(NullableNode value, int bitCount, int offset, NullableNode jsonSrc)
        {
            var raw = value.AsInt(jsonSrc) >> offset;
            var mask = (1 << bitCount) - 1;
            return JsonValue.Create(raw & mask);
        }

        internal static NullableNode TranslateToValue(NullableNode value, IDictionary<int, string> reverseMapping,
            NullableNode jsonSrc)
        {
            var intValue = value.AsInt(jsonSrc);
            if (!reverseMapping.TryGetValue(intValue, out var key))
            {
                throw new PropertyValidationException($"No key found that matches value: '{intValue}'."
                                                      + "\n See the list below for supported values.",jsonSrc);
            }

            // The keys "true" and "false" come back as JSON booleans, so a mapping can describe
            // boolean values, and every other key stays a string.
            return key switch
            {
                "false" => JsonValue.Create(false),
                "true" => JsonValue.Create(true),
                _ => JsonValue.Create(key)
            };
        }

        internal static NullableNode TranslateToInt(NullableNode value, IDictionary<string, int> mapping, NullableNode jsonSrc)
        {
            // This is the inverse of TranslateToValue: a boolean is first turned into "true" or
            // "false" text so it can be looked up under those keys.
            if (value.AsValue().TryGetValue(out bool boolV))
            {
                value = JsonValue.Create(boolV ? "true" : "false");
            }

            value.CheckType<string>(jsonSrc);
            var keyValue = value.GetValue<string>();

            if (!mapping.TryGetValue(keyValue, out var intValue))
            {
                throw new PropertyValidationException("No key found that matches value: '"
                                                      + keyValue + "'.\n See the list below for supported values.",jsonSrc);
            }

            return JsonValue.Create(intValue);
        }

        internal static NullableNode Map(NullableNode value, Func<NullableNode, NullableNode> transform, NullableNode jsonSrc)
        {
            try
            {
                // Each transformed item is copied before it is added, because a JsonNode can have
                // only one parent, and adding a node that already has one to the new array throws.
                return new JsonArray(value.AsArray()
                                                .Select(item => transform(item).Clone()).ToArray());
            }
            catch (InvalidOperationException)
            {
                // AsArray throws InvalidOperationException when the value is not an array. An
                // InvalidOperationException raised inside transform is reported with this same
                // message.
                throw new PropertyValidationException("Wrong JSON value type",jsonSrc);
            }
        }
    }
}
