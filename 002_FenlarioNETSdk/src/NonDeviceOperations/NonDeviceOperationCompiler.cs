/*
 * Turns a declaration into a TransformOperation whose function is picked by its "typeName". The
 * transform rewrites one context variable without using the device. "map" wraps another transform
 * from the same table and applies it to each array item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Properties.Compiler;
using Fenlario.NET.Sdk.Properties.Converters;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Properties.NonDeviceOperations
{
    /// <summary>
    /// Compiles the operations that transform the context variable "variableName" (default "return") without the
    /// device: "scale" (factor), "bitmaskExtract" (bitCount, offset), "translateToValue" and "translateToInt"
    /// (mapping: name to integer), and "map" (transform: one of these, applied to each array item).
    /// </summary>
    internal class NonDeviceOperationCompiler : ICompiler<IOperation>
    {
        /// <summary>
        /// Each entry gets the declaration and returns the transform. "scale" and "bitmaskExtract"
        /// read their parameters only when the transform runs, so a missing "factor" fails at run
        /// time. The translate entries read "mapping" at compile time.
        /// </summary>
        private static readonly SwitchCompiler<Func<JsonNode, JsonNode>> Transforms =
            new SwitchCompiler<Func<JsonNode, JsonNode>>(new Dictionary<string, Func<JsonNode, Func<JsonNode, JsonNode>>>
            {
                { "scale", json => value => JsonConverters.Scale(value, json["factor"].AsDouble(json), json) },
                { "bitmaskExtract", json => value => JsonConverters.BitmaskExtract(value, json["bitCount"].AsInt(json), json["offset"].AsInt(json), json) },
                { "translateToValue", json => CreateTranslateToValue(Mapping(json), json) },
                { "translateToInt", json => CreateTranslateToInt(Mapping(json), json) },
                { "map", json => CreateMap(json) }
            }, "typeName");

        private static ICompiler<IOperation> lazyInstance;

        /// <summary>
        /// Created on first access and then reused.
        /// </summary>
        public static ICompiler<IOperation> Instance => lazyInstance ??= new NonDeviceOperationCompiler();

        public IOperation Compile(JsonNode declaration)
        {
            // An unknown "typeName" gives null, and Compile then returns null instead of throwing.
            var transform = Transforms.Compile(declaration);
            return transform == null
                ? null
                : new TransformOperation(transform, declaration.AsObject().GetWithDefault("variableName", "return").GetValue<string>(), declaration);
        }

        private static Func<JsonNode, JsonNode> CreateTranslateToValue(IDictionary<string, int> mapping, JsonNode json)
        {
            // The mapping is inverted from integer to name. Two names with the same integer, such
            // as {"on":1,"yes":1}, make ToDictionary throw while compiling.
            var reverseMapping = mapping.ToDictionary(pair => pair.Value, pair => pair.Key);
            return value => JsonConverters.TranslateToValue(value, reverseMapping, json);
        }

        private static Func<JsonNode, JsonNode> CreateTranslateToInt(IDictionary<string, int> mapping, JsonNode json)
        {
            return value => JsonConverters.TranslateToInt(value, mapping, json);
        }

        private static Func<JsonNode, JsonNode> CreateMap(JsonNode json)
        {
            // This uses the same switch table, so maps can nest. Here an unknown type throws
            // rather than returning null.
            var transform = Transforms.Compile(json["transform"])
                            ?? throw new PropertyValidationException("Unknown transform", json);
            return value => JsonConverters.Map(value, transform, json);
        }

        private static IDictionary<string, int> Mapping(JsonNode json)
        {
            // Every value of the "mapping" object must read as an integer. The declaration is
            // passed for error context.
            return json["mapping"].AsObject().ToDictionary(pair => pair.Key, pair => pair.Value.AsInt(json));
        }
    }
}
