/*
 * Turns the SDK channel's observable reads and writes into blocking calls addressed by this
 * library's Address enum. A NACK from the SDK becomes GnpNackException, so callers such as
 * ProtocolPreconditionChecker.Read catch one local type.
 */
using System;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace GNAudio.DeviceApis.GnProtocol.UsbHid
{
    /// <summary>
    /// Blocking GN protocol requests; a NACK from the device becomes a <see cref="GnpNackException"/>.
    /// </summary>
    internal static class GnpChannelExtensions
    {
        /// <summary>
        /// Wait blocks the calling thread until the observable completes and returns its last
        /// value.
        /// </summary>
        public static T Get<T>(this IGnpChannel channel, IGnpReadCommand<T> command, Address address) =>
            Request(() => channel.Read(command, (GnpAddress)address).Wait());

        public static void Set<T>(this IGnpChannel channel, IGnpWriteCommand<T> command, T value, Address address) =>
            Request(() => channel.Write(command, value, (GnpAddress)address).Wait());

        private static T Request<T>(Func<T> request)
        {
            try
            {
                return request();
            }
            catch (NackException e)
            {
                // The SDK exception stays as the inner exception; other exceptions pass through
                // unwrapped.
                throw new GnpNackException(e.Message, e);
            }
        }
    }
}
