/*
 * Builds a PropertyMapWatcher, passing every watcher the same DeviceEventsController so that
 * watchers of one device share its per-device event stream.
 */
using System.Threading.Tasks;

namespace Fenlario.NET.Sdk.Properties.ChangeDetection
{
    internal class PropertyMapWatcherFactory
    {
        private readonly DeviceEventsController controller;

        public PropertyMapWatcherFactory(DeviceEventsController controller)
        {
            this.controller = controller;
        }

        public Task<IPropertyMapWatcher> CreateFor(IPropertyMap propertyMap)
        {
            // The watcher is built synchronously, so the returned Task is already complete.
            return Task.FromResult<IPropertyMapWatcher>(new PropertyMapWatcher(propertyMap, controller));
        }
    }
}
