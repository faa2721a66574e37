/*
 * Rx operators for GNP packet streams: assembling packets from HID input reports, turning NACK
 * replies into errors, running a side effect on emission or error, and keeping only event packets.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.VELDAZO
{
    internal static class RxGnpPacketExtensions
    {
        /// <summary>
        /// The action runs for each packet and once on error, but not on completion.
        /// </summary>
        public static IObservable<GnpPacket> OnEmitOrError(this IObservable<GnpPacket> source, Action action) =>
            source.Do(_ => action(), _ => action(), Noop.Void);

        /// <summary>
        /// A packet with command 0xFE is treated as a NACK, and its subcommand is cast to
        /// NackSubcommand for the exception.
        /// </summary>
        public static IObservable<GnpPacket> ThrowOnNack(this IObservable<GnpPacket> source) =>
            source.ThrowIf(packet => packet.Command == 0xFE, packet =>
                NackException.Create((NackSubcommand) packet.SubCommand, null));

        public static IObservable<GnpPacket> InputFilter(this IObservable<HidReport> input)
        {
            var packets = input
                .Where(e => e.UsagePage == 0xff00 && e.Usage == 0x01 && e.Values.Length > 1);

            // One buffer per InputFilter call, captured by the lambda below; Share gives all
            // subscribers one upstream subscription, so reports are appended to this buffer only
            // once.
            var buffer = new GnpPacketBuffer();

            return packets
                .SelectMany(report =>
                {
                    buffer.AppendData(report.Values.ToList());

                    // Reports accumulate until a whole packet is present; until then, each report
                    // emits nothing.
                    if (buffer.HasFullPacket())
                    {
                        var packet = buffer.GetPacketAndReset();

                        return Observable.Return(packet);
                    }

                    return Observable.Empty<GnpPacket>();
                })
                .Share();
        }
        
        public static IObservable<GnpPacket> EventsFilter(this IObservable<GnpPacket> packets) => packets.Where(p => p.Type == PacketType.Event);
    }
}
