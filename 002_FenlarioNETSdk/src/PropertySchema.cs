/*
 * Wraps a JSON Schema loaded with the lax serializer and pulls a semantic version out of the
 * schema's $id.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Json.More;
using Json.Pointer;
using Json.Schema;
using NuGet.Versioning;

namespace Fenlario.NET.Sdk.Properties
{
    internal class PropertySchema
    {
        private readonly JsonSchema schema;

        public PropertySchema(JsonSchema schema)
        {
            this.schema = schema;
        }

        public static Task<PropertySchema> GetDefault()
        {
            var jsonSchemaFile = PropertyDefinitionLoader.PropertySchemaPath();
            return ReadFromFile(jsonSchemaFile);
        }

        public static async Task<PropertySchema> ReadFromFile(string jsonSchemaFile)
        {
            // The lax reader lets the schema file contain comments and trailing commas.
            var schema = await LaxJsonSerializer.ReadFromFile<JsonSchema>(jsonSchemaFile);
            return new PropertySchema(schema);
        }

        public SemanticVersion GetSchemaVersion()
        {
            var idPointer = JsonPointer.Parse("/$id");
            var jsonElement = schema.ResolveRef(idPointer);
            var schemaUri = new Uri(jsonElement.GetString());
            // The version is taken from the next-to-last path segment of the $id: for a local path
            // "/schema/1.2.0/properties-schema.json", reversing the segments and skipping the file
            // name yields "1.2.0". SemanticVersion.Parse throws if that segment is not a valid
            // version.
            var versionString = schemaUri.LocalPath.Split('/').Reverse().Skip(1).First();
            return SemanticVersion.Parse(versionString);
        }
    }
}
