/*
 * A dictionary of properties keyed by id and tied to one device, and the place where transactions
 * over those properties start.
 */
using System.Collections.Generic;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Properties
{
    internal class PropertyMap : Dictionary<string, IProperty>, IPropertyMap
    {
        public IDevice Device { get; }

        public PropertyMap(IDeviceInternal device)
        {
            Device = device;
        }

        public IPropertyTransaction StartTransaction()
        {
            // The transaction keeps a reference to this map and looks names up when commands are
            // added, not when the transaction is created.
            return new PropertyTransaction(this);
        }
    }
}
