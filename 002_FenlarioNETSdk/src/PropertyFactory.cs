/*
 * Turns compiled backend property definitions into per-device property maps. CreateProperties
 * checks the requested ids and then builds one Property for each id. Every Property shares this
 * factory's dictionary, so ReloadDefinition, which recompiles and refills that dictionary in
 * place, also changes properties that were already created.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.Properties.Compiler;
using Fenlario.NET.Sdk.ToolsAndHelpers;
using NuGet.Versioning;

namespace Fenlario.NET.Sdk.Properties
{
    public class PropertyFactory : IPropertyFactory
    {
        private readonly SemanticVersion schemaVersion;
        private readonly ICompiler<IBackendProperty> compiler;
        private readonly Dictionary<string, IBackendProperty> backendProperties;
        public SemanticVersion SchemaVersion => schemaVersion;
        public IEnumerable<string> PropertyNames => backendProperties.Keys;

        internal PropertyFactory(ICompiler<IBackendProperty> compiler, IDictionary<string, IBackendProperty> backendProperties, SemanticVersion schemaVersion)
        {
            this.compiler = compiler;
            // Copied so that the caller's dictionary and this one can change independently; this
            // copy is the dictionary handed to every Property.
            this.backendProperties = new Dictionary<string, IBackendProperty>(backendProperties);
            this.schemaVersion = schemaVersion;
        }

        public Task<IPropertyMap> CreateProperties(IDevice device, IEnumerable<string> propertyIds = null)
        {
            // Null means all known properties.
            if (propertyIds == null)
                propertyIds = backendProperties.Keys;

            var missingProperties = propertyIds.Except(backendProperties.Keys);

            // The check runs before anything is built, so one unknown id rejects the whole request
            // and reports every unknown id, not just the first. A duplicate known id passes this
            // check, but Dictionary.Add then throws ArgumentException.
            if (missingProperties.Any())
                throw new UnknownPropertiesException(missingProperties);

            var propertyMap = new PropertyMap((IDeviceInternal) device);

            foreach (var id in propertyIds)
                propertyMap.Add(id, new Property(id, device, backendProperties));

            // The work is synchronous, so an already completed task is returned.
            return Task.FromResult<IPropertyMap>(propertyMap);
        }

        public async Task ReloadDefinition(System.Text.Json.Nodes.JsonNode newDeclaration)
        {
            // The compile step comes before Clear, so if compiling throws, the previous
            // definitions stay intact; the new root must be a JSON object, since AsObject throws
            // otherwise.
            var newProperties = compiler.CompileDict(newDeclaration.AsObject());
            backendProperties.Clear();
            backendProperties.AddRange(newProperties);
        }
    }
}
