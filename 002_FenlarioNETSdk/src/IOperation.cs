using System;
using System.Collections.Generic;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// One step of a property's read, write, execute or event pipeline: transforms a <see cref="Context"/>,
    /// whose variable "return" holds the property value.
    /// </summary>
    internal interface IOperation
    {
        /// <summary>
        /// May emit zero, one or many contexts. A sequence runs the next step once for each emitted
        /// context.
        /// </summary>
        IObservable<Context> Perform(Context ctx, IDeviceInternal device);

        /// <summary>
        /// The leaf operations this operation is made of.
        /// </summary>
        IEnumerable<IOperation> Flatten();
    }
}
