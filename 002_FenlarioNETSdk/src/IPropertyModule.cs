/*
 * Declares the entry points of the properties module: a factory loader, the property schema
 * version, property factories created with no argument, from definition text or from a definition
 * file, and a watcher for a property map.
 */
using System.Threading.Tasks;
using NuGet.Versioning;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// The properties module: device properties defined in JSON.
    /// </summary>
    public interface IPropertyModule
    {
        IPropertyFactoryLoader PropertyFactoryLoader { get; }

        Task<SemanticVersion> GetPropertySchemaVersion();

        Task<IPropertyFactory> CreatePropertyFactory();

        Task<IPropertyFactory> CreatePropertyFactoryFromText(string definition);

        Task<IPropertyFactory> CreatePropertyFactoryFromFile(string definitionPath);

        Task<IPropertyMapWatcher> CreatePropertyMapWatcher(IPropertyMap propertyMap);
    }
}
