using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Properties.NonDeviceOperations
{
    /// <summary>
    /// Emits its context once, e.g. as the subscription of an event that declares none.
    /// </summary>
    internal class EmptyOperation : IOperation
    {
        /// <summary>
        /// Stateless, so one shared instance serves every use.
        /// </summary>
        public static EmptyOperation Instance { get; } = new EmptyOperation();

        public IObservable<Context> Perform(Context ctx, IDeviceInternal device)
        {
            return Observable.Return(ctx);
        }

        /// <summary>
        /// Yields nothing, so this operation adds no steps when a tree of operations is flattened.
        /// </summary>
        public IEnumerable<IOperation> Flatten()
        {
            return Enumerable.Empty<IOperation>();
        }
    }
}
