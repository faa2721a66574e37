/*
 * Runs the link to the device connector. WriteAction queues actions on an unbounded channel that a
 * background loop sends out. A second loop reads events and publishes them on an Rx subject, and a
 * third forwards the connector's standard error to the logger. Actions written before Start stay
 * queued until the sending loop begins. Dispose cancels the shared token, which stops the loops.
 * Read or write failures raise FatalError and end the event stream with a
 * DeviceConnectorException, unless stopping is already under way.
 */
using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.DeviceConnection;
using Fenlario.NET.Sdk.DeviceConnector.Protocol;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.ToolsAndHelpers;
using RxSubject = System.Reactive.Subjects.Subject<Fenlario.NET.Sdk.DeviceConnector.Protocol.Events.EventBase>;

namespace Fenlario.NET.Sdk.Comm
{
    internal class Transport : ITransport
    {
        private readonly ILogger logger;
        private readonly IDeviceConnectorFactory deviceConnectorFactory;
        private readonly RxSubject events = new();
        /// <summary>
        /// Because the channel is unbounded, TryWrite in WriteAction fails only once its writer has
        /// been completed.
        /// </summary>
        private readonly Channel<ActionBase> toDeviceConnector = System.Threading.Channels.Channel.CreateUnbounded<ActionBase>();
        private IDeviceConnector deviceConnector;
        private CancellationTokenSource transportCancellation;        
        public IObservable<EventBase> DeviceConnectorEvents => events;

        public Transport(ILogger logger, IDeviceConnectorFactory deviceConnectorFactory)
        {
            this.logger = logger;
            this.deviceConnectorFactory = deviceConnectorFactory;
        }

        public event EventHandler FatalError;

        public void WriteAction(ActionBase action)
        {
            if (!toDeviceConnector.Writer.TryWrite(action))
            {
                throw new UnexpectedException($"Could not pass the '{action.Action}' to the device transport layer.");
            }
        }

        public void Start()
        {
            try
            {
                // The connector must exist before the loops start, since StdErrLogger reads
                // StdErrIsDebug as soon as it runs.
                deviceConnector = deviceConnectorFactory.Create();
                transportCancellation = new CancellationTokenSource();
                BackgroundTaskFactory.Start(EmitEventsFromDeviceConnector, transportCancellation.Token);
                BackgroundTaskFactory.Start(SendActionsToDeviceConnector, transportCancellation.Token);
                BackgroundTaskFactory.Start(StdErrLogger, transportCancellation.Token);
            }
            catch (FenlarioException e)
            {
                logger.WriteException(e);
                throw;
            }
        }

        /// <summary>
        /// False before Start, because the pattern match on a null source fails.
        /// </summary>
        private bool IsStopping => transportCancellation is {IsCancellationRequested: true};

        private async Task EmitEventsFromDeviceConnector()
        {
            try
            {
                while (!IsStopping)
                {
                    var evt = await deviceConnector.ReadEvent();
                    // Unknown events are logged and skipped without ending the loop.
                    if (evt is EventUnknown)
                    {
                        logger.Write("Received an unknown event type: " + evt.Event, LogLevel.Warning);
                        continue;
                    }

                    events.OnNext(evt);
                }
            }
            catch (MissingMessageTagException e)
            {
                OnFatalError("Invalid event received from the device connector: " + e.JsonString);
            }
            catch (OtherEndClosedStreamException e)
            {
                OnFatalError("The Fenlario Device Connector closed the connection", e);
            }
            #pragma warning disable CA1031
            catch (Exception e)
            #pragma warning restore CA1031
            {
                OnFatalError("An unexpected error caused the connection to the Fenlario Device Connector to terminate", e);
            }
        }

        private void OnFatalError(string errorMessage, Exception ex = null)
        {
            // Errors that arrive during shutdown are ignored. Otherwise the error is logged,
            // FatalError fires, and the subject fails, so every subscriber's stream ends with a
            // DeviceConnectorException.
            if (IsStopping) return;
            var logMessage = $"{errorMessage}: {ex}";
            logger.Write(logMessage, LogLevel.Error);
            FatalError?.Invoke(this, EventArgs.Empty);
            var exception = ex == null ? new DeviceConnectorException(errorMessage) : new DeviceConnectorException(errorMessage, ex);
            events.OnError(exception);
        }

        private async Task SendActionsToDeviceConnector()
        {
            try
            {
                while (!IsStopping)
                {
                    // Passing the token lets cancellation break this wait. The resulting exception
                    // reaches the catch below, where IsStopping keeps it from being reported.
                    var action = await toDeviceConnector.Reader.ReadAsync(transportCancellation.Token);
                    await deviceConnector.WriteAction(action);
                }
            }
            #pragma warning disable CA1031
            catch (Exception e)
            #pragma warning restore CA1031
            {
                OnFatalError("An unexpected error caused the connection to the Fenlario Device Connector to terminate", e);
            }
        }

        private async Task StdErrLogger()
        {
            // The log level is chosen once and used for every stderr line.
            var logLevel = deviceConnector.StdErrIsDebug ? LogLevel.Info : LogLevel.Error;
            try
            {
                while (!IsStopping)
                {
                    var line = await deviceConnector.ReadErrorAsync();
                    if (line == null) break; // the Device Connector closed its standard error
                    if (!string.IsNullOrEmpty(line))
                    {
                        logger.Write(line, logLevel, StackLayer.NativeConsole);
                    }
                }
            }
            #pragma warning disable CA1031
            catch (Exception e)
            #pragma warning restore CA1031
            {
                logger.Write(e.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Cancelling first sets IsStopping before the connector is disposed. The errors the loops
        /// then hit are therefore not reported as fatal.
        /// </summary>
        public void Dispose()
        {
            transportCancellation?.Cancel();
            transportCancellation?.Dispose();
            deviceConnector?.Dispose();
            events.Dispose();
        }
    }
}
