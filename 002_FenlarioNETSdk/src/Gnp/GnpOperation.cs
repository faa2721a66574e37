/*
 * Shared base for GNP operations. It holds the command pair, the optional address and the payload
 * converter, and exposes serialize and deserialize delegates built from that converter. It also
 * offers helpers for retrying and for writing results into the context. GnpRead and GnpWrite wrap
 * their requests in RetryIfFlakey and map results through UpdateContext or back to the context.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.Properties.Gnp
{
    internal abstract class GnpOperation : IOperation, IGnpReadWriteCommand<JsonNode, JsonNode>
    {
        /// <summary>
        /// Static, so every operation shares it: up to 7 retries, starting from 100 ms.
        /// </summary>
        private static readonly FlakeyRetryStrategy FlakeyRetryStrategy = new FlakeyRetryStrategy(7, TimeSpan.FromMilliseconds(100));
        protected readonly GnpAddress? address;
        protected readonly IByteConverter convert;
        protected readonly JsonNode srcJson;

        public byte Command { get; }
        public byte SubCommand { get; }

        /// <summary>
        /// Retries apply only to addressed operations. With no address, RetryIfFlakey returns the
        /// operation unchanged.
        /// </summary>
        public bool ShouldRetryOnNack => address.HasValue;
        public Func<GnpPacket, JsonNode> Deserialize => packet => convert.Deserialize(packet.Payload);

        public Func<JsonNode, byte[]> Serialize => json => convert.Serialize(json);

        protected GnpOperation(byte command, byte subCommand, GnpAddress? address, IByteConverter convert, JsonNode srcJson)
        {
            this.address = address;
            this.convert = convert;
            this.srcJson = srcJson;
            Command = command;
            SubCommand = subCommand;
        }

        protected IObservable<T> RetryIfFlakey<T>(IObservable<T> operation) => !ShouldRetryOnNack ? operation : operation.RetryWhen(FlakeyRetryStrategy.Strategy);

        /// <summary>
        /// Mutates and returns the same Context instance, so later operations see the value under
        /// varName, and repeated calls overwrite it.
        /// </summary>
        protected static Func<JsonNode, Context> UpdateContext(Context ctx, string varName) =>
            value =>
            {
                ctx[varName] = value;

                return ctx;
            };

        public abstract IObservable<Context> Perform(Context ctx, IDeviceInternal device);

        public virtual IEnumerable<IOperation> Flatten()
        {
            return new []{this};
        }
    }
}
