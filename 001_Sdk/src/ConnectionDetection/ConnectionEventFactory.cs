using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    /// <summary>
    /// Builds a child connection event by querying serial numbers, product id and name over GNP.
    /// </summary>
    internal class ConnectionEventFactory : IConnectionEventFactory
    {
        private readonly ILogger logger;
        private readonly ISerialNumberReader serialNumberService;

        public ConnectionEventFactory(ILogger logger, ISerialNumberReader serialNumberService)
        {
            this.logger = logger;
            this.serialNumberService = serialNumberService;
        }
        
        public IObservable<IConnectionEvent> CreateFrom(IConnectionInternal connection, GnpAddress address, DeviceType deviceType, int vendorId)
        {
            var gnpChannel = connection.GnpChannel;
            
            // Zip emits once, after all three queries have produced a value. If the device does
            // not support the PID read, the parent device's ProductId is used instead, which
            // requires a parent with a device.
            return Observable.Zip(QuerySerialNumbers(gnpChannel, address),
                    GnpUtils.IfNotSupportedUse(Query(gnpChannel, GnpCommands.GnpPid, address),
                        () => connection.ParentConnection!.Device!.ProductId),
                    Query(gnpChannel, VELDAZO.Commands.GnpCommands.GnpName, address),
                    (serialNumbers, pid, name) => new ConnectionEvent
                    {
                        SerialNumbers = serialNumbers,
                        Vid = vendorId,
                        Pid = pid,
                        Name = name,
                        GnpAddress = address,
                        DeviceType = deviceType,
                        Connection = connection
                    })
                .Catch<IConnectionEvent, DeviceDisconnectedException>(_ =>
                {
                    // The catches are tried in order, so the specific ones must stay ahead of the
                    // generic one. Every failure ends in an empty stream, so
                    // ChildConnectionDetector's SelectMany never receives an error that would end
                    // its ConnectionEvents.
                    LogDisconnectDuringDiscovery(connection);
                    return Observable.Empty<IConnectionEvent>();
                })
                // If the HID call IShortUsage with a long usuage meaning we send a packet longer than 16 bytes we will get a NACK back. This could happen for a call type -1 speaker only device but a headset connected to a PC through a MS Teams certified dongle.
                // We need to catch this to avoid crashes. We can simply not notigy the connection for GNP channel or subdevice discovery since no subdevices will be found with these devices anyway.
                .Catch<IConnectionEvent, NackException>(nack =>
                {
                    // TransmitFailed is treated as a disconnect and logged at Info level. Any
                    // other NACK is logged as a discovery error.
                    if (nack.SubCommand == NackSubcommand.TransmitFailed)
                    {
                        LogDisconnectDuringDiscovery(connection);
                    }
                    else
                    {
                        LogDiscoveryError(nack, connection);
                    }
                    
                    return Observable.Empty<IConnectionEvent>();
                })
                .Catch((Exception ex) =>
                {
                    // Any other error drops this child only. No event is announced for it.
                    LogDiscoveryError(ex, connection);
                    return Observable.Empty<IConnectionEvent>();
                })
                .TakeUntil(connection.OnDisconnect.Do(_ => LogDisconnectDuringDiscovery(connection)));
        }

        private void LogDisconnectDuringDiscovery(IConnectionInternal connection)
        {
            logger.Info($"The child connection '{connection.Id}' was removed again before it was announced.");
        }

        private void LogDiscoveryError(Exception ex, IConnectionInternal connection)
        {
            logger.Error(ex, $"An error occurred during child device discovery. The connection <{connection.Id}> could not be added.");
        }

        private IObservable<IReadOnlyList<string>> QuerySerialNumbers(IConnectionGnpChannel gnpChannel, GnpAddress address)
        {
            return serialNumberService.ReadSerialNumbers(gnpChannel, address);
        }

        private IObservable<T> Query<T>(IConnectionGnpChannel gnpChannel, IGnpReadCommand<T> command, GnpAddress address)
        {
            // Defer starts the read only on subscription, so each subscriber triggers its own
            // read.
            return Observable.Defer(() => gnpChannel.ReadWithExponentialBackoff(command, address));
        }
    }
}
