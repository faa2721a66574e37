/*
 * Wraps a compiled JSON transform as an operation that replaces one named context variable with
 * the transform of its current value. It then emits the same context object.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Properties.NonDeviceOperations
{
    /// <summary>
    /// Replaces a context variable with a transform of it.
    /// </summary>
    internal class TransformOperation : IOperation
    {
        private readonly Func<JsonNode, JsonNode> transform;
        private readonly string variableName;
        private readonly JsonNode srcJson;

        public TransformOperation(Func<JsonNode, JsonNode> transform, string variableName, JsonNode srcJson)
        {
            this.transform = transform;
            this.variableName = variableName;
            this.srcJson = srcJson;
        }

        public IObservable<Context> Perform(Context ctx, IDeviceInternal device)
        {
            // The work sits inside Select, so the transform runs when the observable is
            // subscribed, not when Perform is called. The shared ctx is mutated in place and
            // emitted.
            return Observable.Return(ctx).Select(_ =>
            {
                ctx[variableName] = transform(ctx.GetMandatory(variableName, srcJson));
                return ctx;
            });
        }

        public IEnumerable<IOperation> Flatten()
        {
            // A leaf operation, so flattening yields only itself.
            return new[] { this };
        }
    }
}
