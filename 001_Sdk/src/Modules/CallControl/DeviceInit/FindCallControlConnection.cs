/*
 * Picks which of a device's current connections should carry call control. The connections are
 * sorted by connection type priority, then the first one whose HID channel exposes at least one of
 * the listed output descriptors is returned, provided the device type is neither Dongle nor Other.
 * Null is returned when no connection qualifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.Core.Types;

#nullable enable

namespace Fenlario.NET.Sdk.Modules.CallControl.DeviceInit
{
    internal static class FindCallControlConnection
    {
        /// <summary>
        /// Order here sets the preference used by the sort; a type not listed gets index -1 and so
        /// sorts ahead of Usb.
        /// </summary>
        private static readonly ConnectionType[] ConnectionPriority =
        {
            ConnectionType.Usb,
            ConnectionType.Indirect,
            ConnectionType.Bluetooth
        };

        // Descriptors used when providing call control over HID
        private static readonly (int UsagePage, int Usage, ReportType ReportType)[]
            CallControlDescriptors = new[]
            {
                (0xFF40, 0x17, ReportType.Output),
                (0xFF40, 0x18, ReportType.Output),
                (0xFF30, 0x9E, ReportType.Output),
                (0xFF40, 0x21, ReportType.Output),
                (0xFF40, 0x09, ReportType.Output),
                (0xFF40, 0x20, ReportType.Output)
            };


        private static bool SupportsCallControlOverHid(IHidChannel hidChannel)
        {
            return CallControlDescriptors
                .Any(usage => hidChannel.FindDescriptor(usage.UsagePage, usage.Usage, usage.ReportType) != null);
        }

        public static bool IsCallControlConnection(IConnectionInternal connection, DeviceType deviceType)
        {
            return SupportsCallControlOverHid(connection.HidChannel)
                && deviceType != DeviceType.Dongle
                && deviceType != DeviceType.Other;
        }

        /// <summary>
        /// The list passed in is reordered in place and the same list is returned, not a copy;
        /// List.Sort is not stable, so equal types may change relative order.
        /// </summary>
        private static List<IConnection> SortConnectionsByPriority(List<IConnection> connections)
        {
            // Sort list of connections according to priority list
            connections.Sort((c1, c2) =>
            {
                var pc1 = Array.IndexOf(ConnectionPriority, c1.Type);
                var pc2 = Array.IndexOf(ConnectionPriority, c2.Type);
                // Subtracting two small indices is safe from overflow: for example Usb (0) against
                // Bluetooth (2) gives -2, so Usb comes first.
                return pc1 - pc2;
            });
            return connections;
        }

        /// <summary>
        /// Each connection must implement IConnectionInternal, otherwise the cast throws.
        /// </summary>
        public static IConnection? FindBestCallControlConnection(IDevice device) =>
            SortConnectionsByPriority(device.CurrentConnections)
                .Find(connection => IsCallControlConnection((IConnectionInternal) connection, device.Type));
    }
}
