/*
 * Converts between bytes and a JSON object by running an ordered list of named field converters.
 * Deserialize reads each field in list order and stores it under its name. Serialize walks the
 * same list, taking each field's value from the object and appending its bytes, so both directions
 * share one layout.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using JsonField = Fenlario.NET.Sdk.Properties.Converters.JsonObjectConverter.Field;
using NullableNode = System.Text.Json.Nodes.JsonNode;

namespace Fenlario.NET.Sdk.Properties.Converters
{
    internal class JsonObjectConverter : IByteConverter
    {
        /// <summary>
        /// Fields with this name are read and then dropped when deserializing. On serialize there
        /// is no special case, so the object must still contain a "_" key.
        /// </summary>
        internal const string DiscardFieldName = "_";

        public class Field
        {
            public Field(string name, IByteConverter convert) => (Name, Convert) = (name, convert);

            public string Name { get; }
            public IByteConverter Convert { get; }

            public void Deconstruct(out string fieldName, out IByteConverter converter)
            {
                fieldName = Name;
                converter = Convert;
            }
        }

        private readonly JsonNode srcJson;
        private readonly IReadOnlyList<JsonField> fields;

        public JsonObjectConverter(IReadOnlyList<JsonField> fields, NullableNode json)
        {
            this.srcJson = json;
            this.fields = fields;
        }

        /// <summary>
        /// If any field converter returns null, for example a failed match, the whole result is
        /// null and later fields are not read. Bytes already consumed stay consumed.
        /// </summary>
        public JsonNode Deserialize(BinaryReader buffer)
        {
            var tree = new JsonObject(){};
            foreach (var (fieldName, converter) in fields)
            {
                var value = converter.Deserialize(buffer);
                if (value == null) return null;

                if (fieldName != DiscardFieldName)
                    tree[fieldName] = value;
            }
            return tree;
        }

        public void Serialize(NullableNode value, BinaryWriter buffer)
        {
            JsonObject jsonObject;
            try
            {
                jsonObject = value.AsObject();
            }
            catch (System.InvalidOperationException)
            {
                throw new PropertyValidationException("Node was not a JSON object", srcJson);
            }

            // Keys present in the object but absent from fields are ignored. A missing key and a
            // JSON null value are reported separately.
            foreach (var (fieldName, converter) in fields)
            {
                if (!jsonObject.ContainsKey(fieldName))
                {
                    throw new PropertyValidationException(
                        $"\nConversion failed to find field '{fieldName}' in '{value}'.",srcJson);
                }
                
                if (jsonObject[fieldName] is null)
                {
                    throw new PropertyValidationException(
                        $"\nConversion encountered empty value '{value}', at fieldName '{fieldName}'.",srcJson);
                }

                // Each field's bytes are appended in field order.
                buffer.Write(converter.Serialize(jsonObject[fieldName]!));
            }
        }
    }
}
