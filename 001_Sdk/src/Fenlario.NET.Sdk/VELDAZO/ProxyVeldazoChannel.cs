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
    internal class ProxyVeldazoChannel : IVeldazoChannel, IConnectionVeldazoChannel
    {
        private static readonly VeldazoAddress[] RelevantAddressesPriority =
            {VeldazoAddress.BaseAddr, VeldazoAddress.HsBtUsbAddr, VeldazoAddress.Hs1Addr, VeldazoAddress.HsCradleAddr};

        private readonly IObservableCollection<IDeviceComponentVeldazoChannel> channels;
        private readonly IEventAddressRemapper eventAddressRemapper;
        private readonly Func<VeldazoPacket, bool> eventFilter;

        public ProxyVeldazoChannel(IObservableCollection<IDeviceComponentVeldazoChannel> channels, IEventAddressRemapper eventAddressRemapper,
            Func<VeldazoPacket, bool> eventFilter)
        {
            this.channels = channels;
            this.eventAddressRemapper = eventAddressRemapper;
            this.eventFilter = eventFilter;
        }

        public VeldazoAddress PrimaryAddress => Addresses.OrderBy(GetAddressPriority).First();

        public IEnumerable<VeldazoAddress> Addresses => GetCurrentChannels().Select(c => c.Address);

        public IObservable<VeldazoPacket> Events =>
            channels.ItemList.Select(items =>
                    items.Select(ch => ch.Channel).Distinct()
                        .Select(ch => ch.Events)
                        .Merge()
                        .Select(eventAddressRemapper.RemapAddress)
                        .Where(eventFilter))
                .Switch()
                .ObserveOn(ThreadPoolScheduler.Instance);

        public IObservable<TRead> Read<TRead>(IVeldazoReadCommand<TRead> read, VeldazoAddress destination, int timeoutMs = 2500) =>
            RxHelpers.FailAsync(() =>
            {
                var channel = SelectChannel(destination);
                return channel.Read(read, destination, timeoutMs);
            });

        public IObservable<TRead> ReadWithParams<TRead, TParam>(IVeldazoReadWriteCommand<TRead, TParam> readWrite,
            TParam value, VeldazoAddress destination, int timeoutMs = 2500)
        {
            var channel = SelectChannel(destination);
            return channel.ReadWithParams(readWrite, value, destination, timeoutMs);
        }

        public void SendEvent<TEvent>(IVeldazoWriteCommand<TEvent> ev, TEvent value, VeldazoAddress destination)
        {
            var channel = SelectChannel(destination);
            channel.SendEvent(ev, value, destination);
        }

        public IObservable<bool> Write<TWrite>(IVeldazoWriteCommand<TWrite> write, TWrite value, VeldazoAddress destination,
            int timeoutMs = 2500)
        {
            var channel = SelectChannel(destination);
            return channel.Write(write, value, destination, timeoutMs);
        }

        private List<IDeviceComponentVeldazoChannel> GetCurrentChannels()
        {
            var currentChannels = channels.GetValue();
            if (currentChannels.Count == 0)
            {
                throw new DeviceDisconnectedException();
            }

            return currentChannels;
        }
        
        private IConnectionVeldazoChannel SelectChannel(VeldazoAddress destination)
        {
            var currentChannels = GetCurrentChannels();
            var channel = currentChannels.FirstOrDefault(c => c.Address == destination) ?? currentChannels[0];
            return channel.Channel;
        }

        private static int GetAddressPriority(VeldazoAddress addr)
        {
            var index = Array.IndexOf(RelevantAddressesPriority, addr);
            return index == -1 ? RelevantAddressesPriority.Length : index;
        }
    }
}
