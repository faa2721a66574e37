using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;

namespace GNAudio.DeviceApis.UsbDeviceScanning
{
    /// <summary>
    /// The process's one session with the Fenlario SDK, through which devices are found and reached.
    /// </summary>
    public sealed class FenlarioDeviceSession : IDisposable
    {
        private static readonly TimeSpan QuietTime = TimeSpan.FromMilliseconds(1500);
        private static readonly TimeSpan SettleTimeout = TimeSpan.FromSeconds(15);

        private readonly Lazy<IApiInternal> api;
        private readonly ConcurrentDictionary<string, EventAttach> attached = new();
        private DateTime lastChange;

        public FenlarioDeviceSession()
        {
            this.api = new Lazy<IApiInternal>(this.Start);
        }

        /// <summary>
        /// The USB connections the Device Connector reports, by transport id.
        /// </summary>
        internal IReadOnlyCollection<EventAttach> AttachedConnections
        {
            get
            {
                _ = this.api.Value;
                return this.attached.Values.ToList();
            }
        }

        /// <summary>
        /// The devices the SDK has detected.
        /// </summary>
        public IReadOnlyList<IDevice> Devices => this.api.Value.CurrentDevices;

        /// <summary>
        /// The device whose USB connection has the given transport id, or null.
        /// </summary>
        public IDevice FindByTransportId(string transportId) =>
            this.Devices.FirstOrDefault(d => d.CurrentConnections.Any(c => !c.Id.IsChild && c.Id.TransportId == transportId));

        /// <summary>
        /// Waits until a device that fulfils the predicate is detected, or the timeout passes (then null).
        /// </summary>
        public IDevice WaitForDevice(Func<IDevice, bool> predicate, TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < deadline)
            {
                var device = this.Devices.FirstOrDefault(d => d.IsConnected && predicate(d));
                if (device != null)
                {
                    return device;
                }

                Thread.Sleep(100);
            }

            return null;
        }

        /// <summary>
        /// Whether a GNP connection is attached that the SDK has not yet made a device of.
        /// </summary>
        internal bool IsDetectionPending() => IsDetectionPending(this.api.Value);

        internal static bool SupportsGnp(EventAttach attach) => HidDescriptor.From(attach).SupportsGnp();

        public void Dispose()
        {
            if (this.api.IsValueCreated)
            {
                this.api.Value.Dispose();
            }
        }

        private IApiInternal Start()
        {
            var sdk = (IApiInternal)Init.InitManualSdk(new Config(appId: "CydaZo", appName: "CydaZo"));
            sdk.Transport.DeviceConnectorEvents.Subscribe(this.Track, _ => { });
            sdk.DeviceList.Subscribe(_ => this.lastChange = DateTime.UtcNow, _ => { });
            sdk.Start().Wait();
            this.lastChange = DateTime.UtcNow;
            this.Settle(sdk);
            return sdk;
        }

        private bool IsDetectionPending(IApi sdk)
        {
            var devices = sdk.CurrentDevices;
            return !this.attached.Values.Where(SupportsGnp)
                .All(a => devices.Any(d => d.CurrentConnections.Any(c => c.Id.TransportId == a.TransportId)));
        }

        private void Track(EventBase evt)
        {
            switch (evt)
            {
                case EventAttach attach:
                    this.attached[attach.TransportId] = attach;
                    break;
                case EventDetach detach:
                    this.attached.TryRemove(detach.Id, out _);
                    break;
                default:
                    return;
            }

            this.lastChange = DateTime.UtcNow;
        }

        /// <summary>
        /// Lets device detection settle: every GNP connection has its device and nothing changed for a moment.
        /// </summary>
        private void Settle(IApi sdk)
        {
            var deadline = DateTime.UtcNow + SettleTimeout;
            while (DateTime.UtcNow < deadline)
            {
                if (!IsDetectionPending(sdk) && DateTime.UtcNow - this.lastChange > QuietTime)
                {
                    return;
                }

                Thread.Sleep(100);
            }
        }
    }
}
