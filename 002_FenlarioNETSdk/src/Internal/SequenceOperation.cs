/*
 * Chains operations into one, feeding each context the previous operation emits into the next.
 * Flatten lists the leaf operations in their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Properties.Internal
{
    /// <summary>
    /// Runs operations one after the other, each on the contexts the previous one emits.
    /// </summary>
    internal class SequenceOperation : IOperation
    {
        private readonly IReadOnlyList<IOperation> operations;

        public SequenceOperation(IReadOnlyList<IOperation> operations)
        {
            this.operations = operations;
        }

        public IObservable<Context> Perform(Context ctx, IDeviceInternal device)
        {
            // The chain starts from the input context, so an empty list emits it unchanged.
            // SelectMany runs the next operation once for each emitted context, and a branch ends
            // when an operation emits none.
            return operations.Aggregate(Observable.Return(ctx),
                (result, operation) => result.SelectMany(next => operation.Perform(next, device)));
        }

        public IEnumerable<IOperation> Flatten()
        {
            return operations.SelectMany(operation => operation.Flatten());
        }
    }
}
