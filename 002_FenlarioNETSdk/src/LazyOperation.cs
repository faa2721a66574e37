/*
 * Wraps an operation whose construction is deferred: the provider runs on the first call to
 * Perform or Flatten, and both methods then forward to that same built operation.
 */
using System;
using System.Collections.Generic;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Properties
{
    internal class LazyOperation : IOperation
    {
        private readonly Lazy<IOperation> operation;

        public LazyOperation(Func<IOperation> operationProvider)
        {
            // Lazy uses its default thread-safe mode here, so concurrent first calls still run the
            // provider once, and an exception it throws is cached and rethrown on every later
            // access.
            operation = new Lazy<IOperation>(operationProvider);
        }

        public IObservable<Context> Perform(Context ctx, IDeviceInternal device)
        {
            return operation.Value.Perform(ctx, device);
        }

        public IEnumerable<IOperation> Flatten()
        {
            return operation.Value.Flatten();
        }
    }
}
