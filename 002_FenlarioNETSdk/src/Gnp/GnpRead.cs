/*
 * Performs a GNP read via ReadValue and stores each result in the context under dst. Addressed
 * reads are retried on flakey failures.
 */
using System;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.Properties.Gnp
{
    internal partial class GnpRead : GnpOperation
    {
        private readonly string dst;

        internal GnpRead(byte command, byte subCommand, GnpAddress? address,
            IByteConverter convert, string dst, JsonNode srcJson)
            : base(command, subCommand, address, convert, srcJson)
        {
            this.dst = dst;
        }

        public RequestConvert? RequestConvert { get; set; }

        /// <summary>
        /// Defer calls ReadValue anew on every subscription, so each retry resubscribes to a
        /// freshly created read rather than a finished one.
        /// </summary>
        public override IObservable<Context> Perform(Context ctx, IDeviceInternal device) =>
            RetryIfFlakey(Observable.Defer(() => ReadValue(ctx, device.GetGnpChannel())))
                .Select(UpdateContext(ctx, dst));
    }
}
