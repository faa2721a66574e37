/*
 * Supplies JSON node helpers for reading property definitions and values. Numeric conversions and
 * type checks report mismatches as PropertyValidationException carrying the source node. Other
 * helpers deep-copy a node by reserializing it, convert between JsonNode and JsonElement through
 * LaxJsonSerializer, and look up required fields, raising PropertyDeclarationException when one is
 * absent.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Properties.Internal;

namespace Fenlario.NET.Sdk.Properties {
    internal static class JsonExtensions {
        static PropertyValidationException WrongJsonTypeException<T>(JsonNode value, JsonNode ctx) {
            return new PropertyValidationException($"Wrong JSON value type: expected {typeof(T).Name}, but found {value.ToJsonString()}",ctx);
        }
        /// <summary>
        /// The node's JSON text is parsed, not its value. The number 42 gives the text "42" and
        /// converts. The string "42" gives the quoted text "\"42\"", which fails and throws.
        /// </summary>
        public static int AsInt(this JsonNode value, JsonNode ctx) {
            return !int.TryParse(value.ToJsonString(), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var result)
                ? throw WrongJsonTypeException<int>(value, ctx)
                : result;
        }
        public static double AsDouble(this JsonNode value, JsonNode ctx) {
            return !double.TryParse(value.ToJsonString(), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var result)
                ? throw WrongJsonTypeException<double>(value, ctx)
                : result;
        }
        public static long AsLong(this JsonNode value, JsonNode ctx) {
            return !long.TryParse(value.ToJsonString(), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var result)
                ? throw WrongJsonTypeException<long>(value, ctx)
                : result;
        }
        /// <summary>
        /// Only the InvalidOperationException from GetValue, raised on a kind mismatch, is turned
        /// into a validation error.
        /// </summary>
        public static void CheckType<T>(this JsonNode value, JsonNode src)  {
            try {
                value.GetValue<T>();
            } catch (InvalidOperationException) {
                throw WrongJsonTypeException<T>(value,src);
            }
        }
        public static JsonNode   Clone(this JsonNode node) {
            // A null node serializes as "null", and parsing that returns null again.
            return JsonNode.Parse(node?.ToJsonString() ?? "null");
        }
        public static JsonNode       ToJsonNode(this JsonElement json) {
            return JsonNode.Parse(LaxJsonSerializer.Write(json));
        }
        public static JsonElement    ToJsonElement(this JsonNode json) {
            return LaxJsonSerializer.ReadJsonDocumentFromText(json.ToJsonString()).RootElement;
        }
        public static JsonNode GetRequiredProperty(this JsonObject jsonObject, string fieldName) {
            // A field present with a JSON null value counts as missing too.
            return jsonObject[fieldName] 
                   ?? throw PropertyDeclarationException.RequiredFieldMissing(fieldName); 
        }
    }
}
