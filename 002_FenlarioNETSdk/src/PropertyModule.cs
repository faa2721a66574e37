/*
 * Entry point of the property feature: it builds a factory loader that logs through the API's
 * logger and a watcher factory backed by its own DeviceEventsController, then hands its
 * factory-creation and watcher calls to these two objects.
 */
using System.Threading.Tasks;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.Properties.ChangeDetection;
using Fenlario.NET.Sdk.Properties.Compiler;
using NuGet.Versioning;

namespace Fenlario.NET.Sdk.Properties
{
    public class PropertyModule : IPropertyModule
    {
        private readonly PropertyMapWatcherFactory watcherFactory;
        private readonly PropertyFactoryLoader propertyFactoryLoader;

        public PropertyModule(IApi api)
        {
            // Throws InvalidCastException if the given API does not also implement IApiInternal.
            var apiInternal = (IApiInternal)api;
            var controller = new DeviceEventsController();
            watcherFactory = new PropertyMapWatcherFactory(controller);
            // Unlike PropertyFactoryLoader's public constructor, this one passes the API logger,
            // so compile-time messages are recorded.
            this.propertyFactoryLoader = new PropertyFactoryLoader(BackendPropertyCompiler.Instance, apiInternal.Logger);
        }

        public IPropertyFactoryLoader PropertyFactoryLoader => propertyFactoryLoader;

        public Task<SemanticVersion> GetPropertySchemaVersion()
        {
            // Going through the loader reuses its cached schema version.
            return PropertyFactoryLoader.GetSchemaVersion();
        }

        public Task<IPropertyFactory> CreatePropertyFactory()
        {
            return propertyFactoryLoader.Create();
        }

        public Task<IPropertyFactory> CreatePropertyFactoryFromText(string definition)
        {
            return propertyFactoryLoader.CreateFromText(definition);
        }

        public Task<IPropertyFactory> CreatePropertyFactoryFromFile(string definitionPath)
        {
            return propertyFactoryLoader.CreateFromFile(definitionPath);
        }

        public Task<IPropertyMapWatcher> CreatePropertyMapWatcher(IPropertyMap propertyMap)
        {
            return watcherFactory.CreateFor(propertyMap);
        }
    }
}
