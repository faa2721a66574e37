/*
 * Merges root connection events with the child events found behind each GNP-capable dongle into
 * one stream. It also sends a GNP attach event to each device as that device is announced. For a
 * dongle, the child detector is created before the dongle's own attach event is sent. The later Do
 * step skips dongles, so a dongle is notified only from ListenToChildConnectionEvents and not a
 * second time.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Commands;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    internal class ConnectionDetector : IConnectionDetector
    {
        private readonly IChildConnectionDetectorFactory childConnectionDetectorFactory;
        public IObservable<IConnectionEvent> ConnectionEvents { get; }

        public ConnectionDetector(IRootConnectionDetector rootConnectionDetector, IChildConnectionDetectorFactory childConnectionDetectorFactory)
        {
            this.childConnectionDetectorFactory = childConnectionDetectorFactory;

            var childConnectionEvents = rootConnectionDetector.ConnectionEvents
                .Where(connectionEvent => connectionEvent.DeviceType == DeviceType.Dongle && connectionEvent.Connection.SupportsGnp())
                .SelectMany(ListenToChildConnectionEvents);

            ConnectionEvents = rootConnectionDetector.ConnectionEvents
                .Merge(childConnectionEvents)
                .Do(evt =>
                {
                    // Dongle events reach this step from the root stream, but their attach event
                    // was already sent when their child detector was set up.
                    if (evt.DeviceType != DeviceType.Dongle)
                    {
                        SendGnpAttachEvent(evt);
                    }
                })
                .Share();
        }

        private IObservable<IConnectionEvent> ListenToChildConnectionEvents(IConnectionEvent parentConnectionEvent)
        {
            var connectionEvents = childConnectionDetectorFactory.CreateDetectorForParent(parentConnectionEvent).ConnectionEvents;
            SendGnpAttachEvent(parentConnectionEvent);
            return connectionEvents;
        }

        private static void SendGnpAttachEvent(IConnectionEvent evt)
        {
            if (evt.SupportsGnp())
            {
                var gnpChannel = evt.Connection.GnpChannel;
                // ConnectionEventFactory always sets GnpAddress on the events it builds.
                // BasicUsbDeviceConnectionEvent never gets here because its SupportsGnp returns
                // false.
                var address = evt.GnpAddress!.Value;
                // The attach command is sent with an empty argument array and addressed to the
                // device's own GNP address.
                gnpChannel.SendEvent(GnpCommands.GnpAttachEvent, new int[0], address);
            }
        }
    }
}
