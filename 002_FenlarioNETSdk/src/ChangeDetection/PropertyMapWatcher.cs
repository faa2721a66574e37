using System;
using System.Linq;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Properties.Gnp;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Properties.ChangeDetection
{
    /// <summary>
    /// Watches a property map: a watchable property through its watch operation, a readable one by reading it again
    /// whenever the device sends a GNP event with the command and subcommand of one of its GNP reads.
    /// </summary>
    internal class PropertyMapWatcher : IPropertyMapWatcher
    {
        public PropertyMapWatcher(IPropertyMap propertyMap, DeviceEventsController controller)
        {
            // Publish/RefCount makes all subscribers of Changes share one set of per-property
            // subscriptions.
            Changes = propertyMap.Values
                .Cast<IPropertyInternal>()
                .Select(property => ChangesOf(property, controller))
                .Merge()
                .Publish()
                .RefCount();
        }

        public IObservable<(IProperty Property, PropertyValue Value)> Changes { get; }

        private static IObservable<(IProperty, PropertyValue)> ChangesOf(IPropertyInternal property, DeviceEventsController controller)
        {
            // A watchable property uses its watch operation even if it is also readable.
            if (property.IsWatchable)
            {
                return property.Watch.Select(value => ((IProperty) property, value));
            }

            var reads = property.ReadOperation?.Flatten().OfType<GnpOperation>().ToList();
            // Without GNP reads there is nothing to match events against, so this property never
            // reports changes.
            if (reads == null || reads.Count == 0)
            {
                return Observable.Empty<(IProperty, PropertyValue)>();
            }

            return controller.GnpEvents(property.Device)
                .Where(packet => reads.Any(read => read.Command == packet.Command && read.SubCommand == packet.SubCommand))
                .SelectAsync(_ => property.Get())
                .DistinctUntilChanged()
                .Select(value => ((IProperty) property, value));
        }
    }
}
