/*
 * Sends the context value named by src as a GNP event, without retries, and passes the context on
 * unchanged.
 */
using System;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.Properties.Gnp
{
    internal class GnpSendEvent : GnpOperation
    {
        private readonly string src;

        public GnpSendEvent(byte command, byte subCommand, GnpAddress? address, IByteConverter convert, string src,
            JsonNode srcJson)
            : base(command, subCommand, address, convert, srcJson)
        {
            this.src = src;
        }

        /// <summary>
        /// The send runs only when the result is subscribed, inside Do, and ctx[src] is looked up
        /// at that moment.
        /// </summary>
        public override IObservable<Context> Perform(Context ctx, IDeviceInternal device) =>
            Observable.Return(ctx).Do(_ => device.GetGnpChannel().SendEventNullableDst(this, ctx[src], address));
    }
}
