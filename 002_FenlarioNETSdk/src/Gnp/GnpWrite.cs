/*
 * Writes the context value named by src to the device over GNP and retries addressed writes on
 * flakey failures. For each result of the write, it discards the reply and emits the unchanged
 * context.
 */
using System;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Properties.Gnp
{
    internal class GnpWrite : GnpOperation
    {
        private readonly string src;

        public GnpWrite(
            byte command,
            byte subCommand,
            GnpAddress? address,
            IByteConverter convert,
            string src,
            JsonNode srcJson)
            : base(command, subCommand, address, convert, srcJson)
        {
            this.src = src;
        }
        
        public override IObservable<Context> Perform(Context ctx, IDeviceInternal device)
        {
            // Inside Defer, both ctx[src] and the write are evaluated again on each retry, so a
            // retry sends the value current at that time.
            return RetryIfFlakey(Observable.Defer(() =>
                    device.GetGnpChannel()
                        .WriteNullableDst(this,ctx[src], address,
                            ConnectionGnpChannel.DefaultRequestTimeoutMs)))
                .Select(_ => ctx);
        }
    }
}
