/*
 * Turns JSON Schema evaluation results into readable error messages and provides the schema and
 * pointer helpers this needs. ValidateWithException evaluates a value with hierarchical output. On
 * failure it throws SdkUsageException with text from GetErrorMessage. GetErrorMessage recurses
 * through the result tree until a node's children all have instance locations starting with
 * "/additionalProperties". It then labels that node with its location and the value's type_name.
 * Type names are read from the value at location/type_name and from the schema through ElemAt,
 * which follows "$ref" entries along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Json.More;
using Json.Pointer;
using Json.Schema;
using JsonSchema=Json.Schema.JsonSchema;
using ValidationResults=Json.Schema.EvaluationResults;
using ValidationOptions=Json.Schema.EvaluationOptions;

namespace Fenlario.NET.Sdk.Properties {
    internal static class StringExtensions {
        public static bool NotEmpty(this string s) {
            // True only for strings with at least one non-whitespace character.
            return !string.IsNullOrWhiteSpace(s) && !string.IsNullOrEmpty(s);
        }
    }

    internal static class EnumerableExtensions {
        public static IEnumerable<string> NotEmpty(this IEnumerable<string> items) {
            return items.Where(s => s.NotEmpty());
        }
        public static IEnumerable<ValidationResults> NotEmpty(this IEnumerable<ValidationResults> i) {
            // Results whose Errors is null have a null message and are dropped.
            return i.Where(result => result.Message().NotEmpty());
        }
    }

    internal static class JsonPointerExtensions {
        public static bool IsInValue(this JsonPointer path) => !path.IsInSchema();
        /// <summary>
        /// Only a pointer whose text begins with "/additionalProperties" counts as in the schema.
        /// Every other pointer, including the root, counts as in the value.
        /// </summary>
        public static bool IsInSchema(this JsonPointer path) => path.ToString().StartsWith("/additionalProperties");
    }

    internal static class JsonElementExtensions {
        static readonly JsonPointer typeNamePath = JsonPointer.Parse("/type_name");
        public static string GetTypeNameAt(this JsonElement elem, JsonPointer path) {
            // For path "/a" this evaluates "/a/type_name". The result is null when that element is
            // absent or is not a string.
            var result = path.Combine(typeNamePath).Evaluate(elem);
            return result?.ValueKind != JsonValueKind.String ? null : result?.GetString();
        }
    }

    internal static class ValidationResultsExtensions {
        /// <summary>
        /// Blank messages are removed first. With none left the result is just the prefix. With
        /// one, it is "prefix message". With more, the prefix and each message go on their own
        /// lines, indented by indentLevel * 2 spaces.
        /// </summary>
        private static string JoinMessages(string prefix, IEnumerable<string> messages, int indentLevel) {
            var messageArr  = messages.NotEmpty().ToArray();
            var indentation = new string(' ', indentLevel * 2);
            return messageArr.Count() switch {
                0 => prefix,
                1 => prefix + " " + messageArr.First(),
                _ => string.Join("\n" + indentation, new[] { prefix }.Concat(messageArr)),
            };
        }
        public static IEnumerable<string> PrefixNotTypeName(this ValidationResults results, JsonSchema schema) {
            // Used when the value has no type_name: each nested message is tagged as "[not X]
            // message", where X is the schema's type name at that location.
            return results.GetNestedResultsWithMessage().Select(child => $"[not {schema.GetTypeNameAt(child.InstanceLocation)}] {child.Message()}");
        }
        public static IEnumerable<string> FilterMessagesOnTypeName(this ValidationResults results, string typeName, JsonSchema schema) {
            var relevant = results.Details
                .Where((nested) => schema.GetTypeNameAt(nested.InstanceLocation) == typeName)
                .SelectMany(nested => nested.GetNestedResultsWithMessage())
                .Select(nested => nested.Message());
            // When no detail's schema type name matches, a single explanatory message replaces the
            // empty list.
            if (!relevant.Any()) return new[] { $"type_name \"{typeName}\" not found in the schema" };
            return relevant;
        }
        public static string GetErrorMessage(this ValidationResults results, JsonSchema schema, JsonElement value, int indentLevel = 0) {
            if (results.IsValid) return "";
            // An inner node has no prefix of its own; it joins its children's messages, one level
            // deeper.
            if (!results.IsLastBeforeSchema()) return JoinMessages("",
                from child in results.Details
                select child.GetErrorMessage(schema,value,indentLevel+1), indentLevel+1);
            var typeName = value.GetTypeNameAt(results.InstanceLocation);
            // For example, location "/items/0" with type "foo" gives "[/items/0,type_name:foo]".
            var prefix = results.MakePrefix(typeName);
            var msgs = (typeName != null)
                ? results.FilterMessagesOnTypeName(typeName,schema)
                : results.PrefixNotTypeName(schema);
            // The node's own message comes first and may be null, in which case JoinMessages drops
            // it. The filtered messages follow as "- " bullets.
            var content = new[] { results.Message() }.Concat(msgs.Select(msg => "- " + msg));
            return JoinMessages(prefix, content, indentLevel+1);
        }
        public static IEnumerable<ValidationResults> GetNestedResultsWithMessage(this ValidationResults results) {
            // Flattens the result and all its descendants in pre-order, keeping only those with a
            // non-blank message.
            return new[] { results }.Concat(results.Details.SelectMany(nested => nested.GetNestedResultsWithMessage())).NotEmpty();
        }

        public static bool IsLastBeforeSchema(this ValidationResults results) {
            // A node in the value with no details also qualifies, since All is true for an empty
            // list.
            return results.InstanceLocation.IsInValue() && results.Details.All(child => child.InstanceLocation.IsInSchema());
        }
        public static string Message(this ValidationResults results) {
            // Several errors on one node are joined with "; ".
            return results.Errors == null ? null : string.Join("; ", results.Errors.Values);
        }
        static string MakePrefix(this ValidationResults results, string typeName) {
            var parts = new[] { $@"{results.InstanceLocation}", typeName != null ? "type_name:" + typeName : "" };
            // The empty type part is dropped, so the root location with no type name gives "[]".
            return "[" + string.Join(",", parts.NotEmpty()) + "]";
        }
    }
    internal static class JsonSchemaExtensions {
        // evaluate a path through a schema: useful for retrieving inner schemas to use to evaluate subsequent parts of a
        // json document 
        public static JsonElement?  ElemAt(this JsonSchema schema, JsonPointer path) {
            // The pointer is split into single-segment pointers pushed in reverse, so they pop in
            // path order. The pointer needs at least one segment, because the loop pops before it
            // checks the count. A segment that is not found returns null.
            var result = schema.ToJsonElement();
            var segments = from segment in path
                                                        select JsonPointer.Create(segment);
            var toConsume = new Stack<JsonPointer>(segments.Reverse());

            do {
                var nextPath = toConsume.Pop();
                var newElem  = nextPath.Evaluate(result);
                if (newElem == null) return null;
                result = (JsonElement)newElem;
                // Only a segment literally named "$ref" is followed. The string reached there is
                // parsed as a JSON pointer and resolved from the schema root.
                if (nextPath.ToString().EndsWith("$ref")) {
                    var refPath  = JsonPointer.Parse(result.GetString());
                    result =  schema.ResolveRef(refPath);
                }
            } while (toConsume.Count > 0);
            return result;
        }
        static readonly JsonPointer typeNamePath = JsonPointer.Parse("/properties/type_name/const");
        public static string GetTypeNameAt(this JsonSchema schema, JsonPointer path) {
            // Appends "/properties/type_name/const" to the path and returns null when that element
            // is absent.
            var result = schema.ElemAt(path.Combine(typeNamePath));
            return result?.GetString();
        }
        public static JsonElement ResolveRef(this JsonSchema schema, JsonPointer path) {
            // The pointer must resolve, because the cast of an empty result throws.
            return (JsonElement)path.Evaluate(schema.ToJsonElement());
        }
        /// <summary>
        /// Hierarchical output supplies the nested Details tree that GetErrorMessage walks.
        /// </summary>
        public static ValidationOptions validationOptions = new ValidationOptions { OutputFormat = OutputFormat.Hierarchical };
        public static void ValidateWithException(this JsonSchema schema, JsonElement value, string prefix = "Invalid JSON value") {
            var validationResult = schema.Evaluate(value, validationOptions);
            if (!validationResult.IsValid) 
                throw new Core.SdkUsageException(prefix + ": " + validationResult.GetErrorMessage(schema,value));
        }
        public static JsonElement ToJsonElement(this JsonSchema schema) {
            // The schema is converted to a fresh document on each call, including each call from
            // ElemAt and ResolveRef.
            return schema.ToJsonDocument().RootElement;
        }
    }
}
