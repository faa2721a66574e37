/*
 * Presents a changing set of device component channels as one channel. Reads, writes and events go
 * to the component whose address equals the destination, or to the first component if none
 * matches. The merged event stream is rebuilt whenever the collection's item list changes, and
 * each event passes through the address remapper and then the filter given at construction. With
 * no components, address queries and request routing throw DeviceDisconnectedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.VELDAZO.PacketTransforms;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.VELDAZO
{
    /// <summary>
    ///     Operations protocol on a shared bus
    /// </summary>
    internal class ProxyGnpChannel : IGnpChannel, IConnectionGnpChannel
    {
        /// <summary>
        /// Earlier entries win when PrimaryAddress is chosen; any address not listed ranks after
        /// all four listed ones.
        /// </summary>
        private static readonly GnpAddress[] RelevantAddressesPriority =
            {GnpAddress.BaseAddr, GnpAddress.HsBtUsbAddr, GnpAddress.Hs1Addr, GnpAddress.HsCradleAddr};

        private readonly IObservableCollection<IDeviceComponentGnpChannel> channels;
        private readonly IEventAddressRemapper eventAddressRemapper;
        private readonly Func<GnpPacket, bool> eventFilter;

        public ProxyGnpChannel(IObservableCollection<IDeviceComponentGnpChannel> channels, IEventAddressRemapper eventAddressRemapper,
            Func<GnpPacket, bool> eventFilter)
        {
            this.channels = channels;
            this.eventAddressRemapper = eventAddressRemapper;
            this.eventFilter = eventFilter;
        }

        /// <summary>
        /// Example: with components at Hs1Addr and BaseAddr, priorities are 2 and 0, so BaseAddr is
        /// returned. OrderBy is stable, so unlisted addresses keep collection order. An empty
        /// collection throws DeviceDisconnectedException from GetCurrentChannels before First can
        /// fail.
        /// </summary>
        public GnpAddress PrimaryAddress => Addresses.OrderBy(GetAddressPriority).First();

        public IEnumerable<GnpAddress> Addresses => GetCurrentChannels().Select(c => c.Address);

        /// <summary>
        /// Switch drops the previous merged subscription each time a new item list arrives.
        /// Distinct keeps components that share one underlying channel from merging its events
        /// twice. ObserveOn moves delivery to the thread pool.
        /// </summary>
        public IObservable<GnpPacket> Events =>
            channels.ItemList.Select(items =>
                    items.Select(ch => ch.Channel).Distinct()
                        .Select(ch => ch.Events)
                        .Merge()
                        .Select(eventAddressRemapper.RemapAddress)
                        .Where(eventFilter))
                .Switch()
                .ObserveOn(ThreadPoolScheduler.Instance);

        /// <summary>
        /// Unlike the other request methods, channel selection here runs inside RxHelpers.FailAsync
        /// rather than directly in the call.
        /// </summary>
        public IObservable<TRead> Read<TRead>(IGnpReadCommand<TRead> read, GnpAddress destination, int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs) =>
            RxHelpers.FailAsync(() =>
            {
                var channel = SelectChannel(destination);
                return channel.Read(read, destination, timeoutMs);
            });

        public IObservable<TRead> ReadWithParams<TRead, TParam>(IGnpReadWriteCommand<TRead, TParam> readWrite,
            TParam value, GnpAddress destination, int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs)
        {
            // SelectChannel runs when this method is called, so an empty collection throws here
            // synchronously instead of through the returned observable.
            var channel = SelectChannel(destination);
            return channel.ReadWithParams(readWrite, value, destination, timeoutMs);
        }

        public void SendEvent<TEvent>(IGnpWriteCommand<TEvent> ev, TEvent value, GnpAddress destination)
        {
            var channel = SelectChannel(destination);
            channel.SendEvent(ev, value, destination);
        }

        public IObservable<bool> Write<TWrite>(IGnpWriteCommand<TWrite> write, TWrite value, GnpAddress destination,
            int timeoutMs = ConnectionGnpChannel.DefaultRequestTimeoutMs)
        {
            var channel = SelectChannel(destination);
            return channel.Write(write, value, destination, timeoutMs);
        }

        private List<IDeviceComponentGnpChannel> GetCurrentChannels()
        {
            var currentChannels = channels.GetValue();
            if (currentChannels.Count == 0)
            {
                throw new DeviceDisconnectedException();
            }

            return currentChannels;
        }
        
        private IConnectionGnpChannel SelectChannel(GnpAddress destination)
        {
            var currentChannels = GetCurrentChannels();
            // An exact address match is preferred; otherwise the first component handles the
            // request, so an unknown destination is still routed somewhere.
            var channel = currentChannels.FirstOrDefault(c => c.Address == destination) ?? currentChannels[0];
            return channel.Channel;
        }

        private static int GetAddressPriority(GnpAddress addr)
        {
            var index = Array.IndexOf(RelevantAddressesPriority, addr);
            // Example: HsCradleAddr gives 3, and an unlisted address gives 4.
            return index == -1 ? RelevantAddressesPriority.Length : index;
        }
    }
}
