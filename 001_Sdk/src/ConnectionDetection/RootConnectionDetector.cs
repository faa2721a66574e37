/*
 * Turns USB attach events from the transport into connection events. For each attach it builds a
 * connection from the HID descriptor. Devices without GNP support get a basic USB event. GNP
 * devices are probed for their address and then queried for device type and serial number.
 * Failures are logged and that attach is dropped, so the shared stream keeps running for later
 * devices.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Commands;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.ConnectionDetection;

internal class RootConnectionDetector : IRootConnectionDetector
{
    /// <summary>
    /// Used when no GNP channel is available to query the real type.
    /// </summary>
    public const DeviceType DefaultDeviceType = DeviceType.Any;
    private readonly IConnectionFactory connectionFactory;
    private readonly IGnpAddressProbe gnpAddressProbe;
    private readonly ILogger logger;
    private readonly ITransport transport;

    public RootConnectionDetector(ITransport transport,
        ILogger logger,
        IConnectionFactory connectionFactory,
        IGnpAddressProbe gnpAddressProbe)
    {
        this.transport = transport;
        this.logger = logger;
        this.connectionFactory = connectionFactory;
        this.gnpAddressProbe = gnpAddressProbe;
        // Share lets all subscribers reuse one pipeline, so each attach creates one connection
        // rather than one per subscriber.
        ConnectionEvents = transport.DeviceConnectorEvents
            .OfType<EventAttach>()
            .SelectAsync(TryCreateConnectionEvent)
            .WhereNotNull()
            .Share();
    }

    public IObservable<IConnectionEvent> ConnectionEvents { get; }

    private async Task<IConnectionEvent?> TryCreateConnectionEvent(EventAttach attach)
    {
        try
        {
            var hidDescriptor = HidDescriptor.From(attach);
            // The connection is created before the GNP check because both kinds of event carry it.
            var connection = connectionFactory.CreateConnection(attach.TransportId, hidDescriptor, ConnectionType.Usb);

            if (!hidDescriptor.SupportsGnp())
            {
                return new BasicUsbDeviceConnectionEvent(connection, attach.Vid, attach.Pid, attach.Name);
            }

            return await CreateConnectionEvent(attach, connection);
        }
        catch (DeviceDisconnectedException ex)
        {
            // A removal during setup is logged only at info level. Returning null lets
            // WhereNotNull drop this attach.
            logger.Info($"The USB connection '{attach.TransportId}' was removed again before it was announced: " +
                        ex.Message);
            return null;
        }
        catch (Exception ex)
        {
            logger.Error($"Failed to read basic properties from newly detected device '{attach.TransportId}': {ex}");
            return null;
        }
    }

    private async Task<IConnectionEvent> CreateConnectionEvent(
        EventAttach attach,
        IConnectionInternal connection)
    {
        var deviceType = DefaultDeviceType;
        GnpAddress? gnpAddress = null;
        // These defaults come from the attach event and are kept when the connection has no GNP
        // channel.
        var serialNumber = attach.SerialNumber;

        if (connection.GnpChannel is { } gnpChannel)
        {
            using var cancellation = CancellationSubscription.From(connection);
            try
            {
                gnpAddress =
                    await gnpAddressProbe.GetPreferredGnpAddress(gnpChannel,
                        cancellationToken: cancellation.CancellationToken);

                deviceType = await gnpChannel.Read(GnpCommands.GnpDeviceType, gnpAddress.Value);
                // Fully qualified because this namespace's own GnpCommands class hides the VELDAZO
                // one.
                serialNumber = await gnpChannel.Read(VELDAZO.Commands.GnpCommands.GnpSerialNumber, gnpAddress.Value);
            }
            catch (NoReplyException)
            {
                // A missed reply after cancellation has been requested is reported as a
                // disconnect, so TryCreateConnectionEvent logs it at info level rather than as an
                // error.
                if (cancellation.IsCancellationRequested)
                {
                    throw new DeviceDisconnectedException();
                }

                throw;
            }
        }

        return new ConnectionEvent
        {
            SerialNumbers = new[]
            {
                serialNumber
            },
            Vid = attach.Vid,
            Pid = attach.Pid,
            Name = attach.Name,
            GnpAddress = gnpAddress,
            DeviceType = deviceType,
            Connection = connection
        };
    }
}
