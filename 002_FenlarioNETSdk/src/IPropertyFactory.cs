/*
 * Declares the factory that builds per-device property maps from a loaded definition and can
 * replace that definition. It also adds helpers that parse a definition from a stream, a string or
 * a file into JSON before reloading. The stream helper disposes the stream once parsing ends, so
 * the reload works only on the parsed node.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Fenlario.NET.Sdk.Core.Types;
using NuGet.Versioning;

namespace Fenlario.NET.Sdk.Properties {
    /// <summary>
    /// Creates property maps from compiled property definitions.
    /// </summary>
    public interface IPropertyFactory {
        SemanticVersion SchemaVersion { get; }
        IEnumerable<string> PropertyNames { get; }
        Task<IPropertyMap> CreateProperties(IDevice device, IEnumerable<string> propertyIds = null);
        Task ReloadDefinition(JsonNode newDeclaration);
    }

    public static class PropertyFactoryExtensions {
        public static async Task ReloadDefinition(this IPropertyFactory factory, Stream definition) {
            JsonNode definitionAsJson;
            using (definition) {
                // A stream that does not hold valid JSON throws here, before the factory is
                // called.
                definitionAsJson = JsonNode.Parse(definition);
            }
            await factory.ReloadDefinition(definitionAsJson);
        }
        public static async Task ReloadDefinitionFromText(this IPropertyFactory factory, string definition) {
            await factory.ReloadDefinition(JsonNode.Parse(definition));
        }
        public static async Task ReloadDefinitionFromFile(this IPropertyFactory factory, string definitionFile) {
            var sr = new StreamReader(definitionFile);
            // The file's stream is passed to the stream overload, which closes it after parsing.
            await factory.ReloadDefinition(sr.BaseStream);
        }
    }
}
