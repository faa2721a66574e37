/*
 * Turns incoming GNP event packets into context updates. Packets are filtered by command,
 * subcommand and, when an address is set, source. Payloads that a known-bad converter can decode
 * are dropped. Each remaining decoded value is written to the dst variable of the shared context.
 * With firstOnly the stream ends after the first such value; otherwise it keeps emitting for as
 * long as the channel's event stream does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Properties.Gnp
{
    internal class GnpEvent : GnpOperation
    {
        private readonly bool firstOnly;
        private readonly string dst;
        private readonly IReadOnlyCollection<IByteConverter> knownBadPayloadConverts;

        public GnpEvent(byte command, byte subCommand, GnpAddress? address, bool firstOnly,
            IByteConverter convert, string dst,
            IReadOnlyCollection<IByteConverter> knownBadPayloadConverts,
            JsonNode srcJson)
            : base(command, subCommand, address, convert, srcJson)
        {
            this.firstOnly = firstOnly;
            this.dst = dst;
            this.knownBadPayloadConverts = knownBadPayloadConverts;
        }

        /// <summary>
        /// A null address accepts packets from any source.
        /// </summary>
        public bool Matches(GnpPacket packet) =>
            packet.Command == Command && packet.SubCommand == SubCommand &&
            (address is null || packet.Source == address);

        public override IObservable<Context> Perform(Context ctx, IDeviceInternal device)
        {
            var observable = device.GetGnpChannel().Events
                .Where(Matches)
                .SelectNotNull(packet => TryDeserialize(packet.Payload))
                .Select(UpdateContext(ctx, dst));
            if (firstOnly)
            {
                observable = observable.FirstAsync();
            }

            return observable;
        }

        /// <summary>
        /// A payload that any known-bad converter can decode yields null instead of a value, so it
        /// is kept out of UpdateContext.
        /// </summary>
        private JsonNode? TryDeserialize(byte[] payload) => IsKnownBadPayload(payload) ? null : convert.Deserialize(payload);

        private bool IsKnownBadPayload(byte[] payload) =>
            knownBadPayloadConverts.Any(convert => convert.TryDeserialize(payload) is not null);
    }
}
