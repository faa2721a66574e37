using System;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;

namespace Fenlario.NET.Sdk.Properties.ChangeDetection
{
    /// <summary>
    /// Routes the GNP events of each device to the watchers of that device, over one subscription per device.
    /// </summary>
    internal class DeviceEventsController
    {
        /// <summary>
        /// Entries live only as long as their device, so nothing has to remove them.
        /// </summary>
        private readonly ConditionalWeakTable<IDeviceInternal, IObservable<GnpPacket>> gnpEvents = new();

        public IObservable<GnpPacket> GnpEvents(IDeviceInternal device)
        {
            // Defer looks up the channel at subscription time. RefCount keeps one upstream
            // subscription while any watcher listens, drops it after the last leaves and
            // subscribes again on the next.
            return gnpEvents.GetValue(device, d => Observable.Defer(() => d.GetGnpChannel().Events).Publish().RefCount());
        }
    }
}
