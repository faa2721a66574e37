/*
 * Wraps a transport to the Device Connector and a device detector into the SDK's public surface.
 * The detector's add, remove and list streams are re-emitted on the thread pool. The connector's
 * log events are turned into LogEvent entries for the logger. Start connects a one-shot ready
 * stream, starts the transport and waits for the first ready event, which also feeds the version
 * provider. Transport fatal errors are forwarded through FatalError, and Dispose tears down the
 * log subscription, transport, detector and background services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using System.Threading.Tasks;

using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.Comm;
using NuGet.Versioning;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;

namespace Fenlario.NET.Sdk.Core
{
    internal class Api : IApiInternal
    {
        private readonly IDisposable eventSubscription;
        private readonly VersionProvider versionProvider;
        private readonly IDeviceDetector deviceDetector;
        private readonly ICollection<IBackgroundService> backgroundServices;
        /// <summary>
        /// Connectable stream holding at most the first ready event. Nothing subscribes to the
        /// transport until Start calls Connect, and PublishLast replays the result, or a timeout
        /// error, to every later subscriber.
        /// </summary>
        private readonly IConnectableObservable<EventReady> readyEvents;

        private static readonly TimeSpan DeviceConnectorReadyTimeout = TimeSpan.FromSeconds(20);

        public Config Config { get; }
        public IObservable<EventReady> ReadyEvents { get; }
        public IObservable<IDevice> DeviceAdded { get; }
        public IObservable<IDevice> DeviceRemoved { get; }
        public IObservable<List<IDevice>> DeviceList { get; }
        /// <summary>
        /// A new snapshot is built on each read: the detector's current collection is cast and
        /// copied into a new list, so later device changes do not alter a list already returned.
        /// </summary>
        public List<IDevice> CurrentDevices => deviceDetector.DeviceObservables.GetValue().Cast<IDevice>().ToList();
        public ITransport Transport { get; }
        public IObservable<LogEvent> LogEvents => this.Logger.Events;
        public ILogger Logger { get; }
        public event EventHandler FatalError;

        public Api(
            IDeviceDetector deviceDetector,
            ITransport transport,
            ICollection<IBackgroundService> backgroundServices,
            ILogger logger,
            Config config = default)
        {
            this.Config = config;

            this.Transport = transport;
            this.Logger = logger;

            // ObserveOn moves delivery to the thread pool, so subscriber code does not run on the
            // thread that raises the detector's notifications.
            this.DeviceAdded = deviceDetector.DeviceObservables.ItemAdded.ObserveOn(ThreadPoolScheduler.Instance);
            this.DeviceRemoved = deviceDetector.DeviceObservables.ItemRemoved.ObserveOn(ThreadPoolScheduler.Instance);
            this.DeviceList = deviceDetector.DeviceObservables.ItemList
                                                                .Select(devices => devices.Cast<IDevice>()
                                                                .ToList())
                                                                .ObserveOn(ThreadPoolScheduler.Instance);

            this.deviceDetector = deviceDetector;
            this.readyEvents = GetReadyEvents(this.Transport);
            this.ReadyEvents = this.readyEvents.ObserveOn(ThreadPoolScheduler.Instance);
            this.backgroundServices = backgroundServices;

            this.eventSubscription = this.Transport.DeviceConnectorEvents
                .OfType<Fenlario.NET.Sdk.DeviceConnector.Protocol.Events.EventLog>()
                .Select(log =>
                {
                    // If the level string matches no LogLevel name (case is ignored), TryParse
                    // leaves logLevel at the enum's default value and the message is still
                    // written.
                    _ = Enum.TryParse(log.Level, true, out LogLevel logLevel);
                    return new LogEvent(log.Message, logLevel, StackLayer.NativeConsole);
                })
                .Subscribe(log => this.Logger.Write(log), _ => { }); // Transport has logged the fatal error

            // Built on the thread-pool ReadyEvents stream, so the connector version only becomes
            // available after Start has connected it and a ready event has arrived.
            versionProvider = new VersionProvider(
                ReadyEvents,
                logger,
                new VersionParser());

            this.Transport.FatalError += Transport_FatalError;
        }

        /// <summary>
        /// Re-raises the transport's fatal error with this Api as sender and with empty arguments.
        /// </summary>
        private void Transport_FatalError(object? sender, EventArgs e)
        {
            this.FatalError?.Invoke(this, EventArgs.Empty);
        }

        public SemanticVersion GetSdkVersion()
        {
            return versionProvider.SdkVersion;
        }

        public async Task<SemanticVersion> GetDeviceConnectorVersion()
        {
            return await versionProvider.DeviceConnectorVersion.FirstAsync();
        }

        public async Task Start()
        {
            // Logs the SDK and connector versions together once the connector version becomes
            // available.
            versionProvider.DeviceConnectorVersion.Subscribe(deviceConnVersion =>
            {
                this.Logger.Write($"Fenlario SDK version: {GetSdkVersion()} | Fenlario Device Connector version: {deviceConnVersion}", LogLevel.Info, StackLayer.NetLib);
            });

            this.readyEvents.Connect(); // the ready timeout counts from here
            // The ready stream is connected before the transport starts, so a ready event sent
            // right after start already has a subscriber.
            this.Transport.Start();
            // Completes on the first ready event. If none arrives within
            // DeviceConnectorReadyTimeout (20 seconds), the Timeout operator raises an error that
            // surfaces here as the awaited exception.
            await ReadyEvents.FirstAsync();
        }

        private static IConnectableObservable<EventReady> GetReadyEvents(ITransport transport)
        {
            // Takes the first EventReady DTO, maps it to the core EventReady type, and fails with
            // a TimeoutException after 20 seconds without one. PublishLast turns this into a
            // single shared subscription.
            return transport.DeviceConnectorEvents
                        .OfType<Fenlario.NET.Sdk.DeviceConnector.Protocol.Events.EventReady>()
                        .Select(dto => new EventReady
                        {
                            Version = dto.Version,
                            FenlarioDirectInstalled = dto.FenlarioDirectInstalled,
                        })
                        .Timeout(DeviceConnectorReadyTimeout)
                        .FirstAsync()
                        .PublishLast();
        }
        public void Dispose()
        {
            this.eventSubscription.Dispose();
            // The handler is detached before the transport is disposed, so anything the transport
            // raises while shutting down is not forwarded as a fatal error of this Api.
            this.Transport.FatalError -= Transport_FatalError;
            this.Transport.Dispose();
            this.deviceDetector.Dispose();

            foreach(var bgService in backgroundServices)
            {
                bgService.Dispose();
            }
        }
    }

}
