/*
 * Builds IByteConverter trees from JSON declarations, dispatching on each declaration's "typeName"
 * field through a SwitchCompiler to one factory per converter kind. The jsonObject and list
 * factories call Compile again for their nested "convert" declarations. A declaration therefore
 * becomes a tree whose leaves are number, string, match or skip converters, and whose shape
 * mirrors the binary layout it reads and writes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Properties.Converters;
using static Fenlario.NET.Sdk.ToolsAndHelpers.IDictionaryExtensions;

namespace Fenlario.NET.Sdk.Properties.Compiler
{
    internal class ByteConverterCompiler : ICompiler<IByteConverter>
    {
        /// <summary>
        /// "ascii" maps to ISO-8859-1, where each byte value 0 to 255 decodes to exactly one
        /// character. Any encoding name not in this table makes the lookup in CreateString throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<string, Encoding> ConverterEncodings = new Dictionary<string, Encoding>
        {
            {"ascii", Encoding.GetEncoding("ISO-8859-1")},
            {"utf-8", Encoding.UTF8}
        };

        private readonly SwitchCompiler<IByteConverter> switchCompiler;

        public ByteConverterCompiler()
        {
            var compilers = new Dictionary<string, System.Func<JsonNode, IByteConverter>>
            {
                { "jsonObject", CreateJsonObject },
                { "list", CreateList },
                { "number", CreateNumber },
                { "string", CreateString },

                { "match", declNode => new MatchConverter(declNode["value"].GetValue<byte>(), declNode)},
                { "skip", declNode => new SkipConverter(declNode["byteCount"].AsInt(declNode), declNode) }
            };
            switchCompiler = new SwitchCompiler<IByteConverter>(compilers, "typeName");
        }

        public IByteConverter Compile(JsonNode declaration) => switchCompiler.Compile(declaration);

        private IByteConverter CreateJsonObject(JsonNode declNode)
        {
            // Each field pairs a "fieldName" with a nested "convert" declaration that is compiled
            // recursively, and the array order becomes the order of fields in the bytes. If
            // "fields" is missing or not an array, the as-cast gives null and Select throws.
            var fields = (declNode["fields"] as JsonArray).Select(
                field => new JsonObjectConverter.Field(field["fieldName"].GetValue<string>(),Compile(field["convert"]))).ToArray();
            return new JsonObjectConverter(fields, declNode);
        }

        private IByteConverter CreateList(JsonNode declNode)
        {
            
            var definition = declNode.AsObject();
            // "fixedLength" takes precedence: when it is present, "isLengthPrefixed" is not read.
            // Otherwise "isLengthPrefixed" must be present.
            if (definition.ContainsKey("fixedLength"))
            {
                return new ListConverter(
                    Compile(declNode["convert"]),
                    declNode["fixedLength"].AsInt(declNode),
                    declNode);
            }
            return new ListConverter(
                            Compile(declNode["convert"]),
                 declNode["isLengthPrefixed"].GetValue<bool>(),
                 declNode);
        }

        private static IByteConverter CreateNumber(JsonNode declNode)
        {
            return new NumberConverter(declNode["sizeByte"].AsInt(declNode), declNode["isSigned"].GetValue<bool>(),
                declNode["isLittleEndian"].GetValue<bool>(), declNode);
        }

        private static IByteConverter CreateString(JsonNode declNode)
        {
            // The "isNullTerminated", "isLengthPrefixed" and "encoding" keys are all required
            // here.
            return new StringConverter( declNode["isNullTerminated"].GetValue<bool>(),declNode["isLengthPrefixed"].GetValue<bool>(),  ConverterEncodings[declNode["encoding"].GetValue<string>()]);
        }

        private static ICompiler<IByteConverter> lazyInstance;

        public static ICompiler<IByteConverter> Instance => lazyInstance ?? (lazyInstance =
            new ByteConverterCompiler());
    }
}
