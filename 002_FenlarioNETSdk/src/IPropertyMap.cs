using System.Collections.Generic;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// The properties of one device, by name.
    /// </summary>
    public interface IPropertyMap : IReadOnlyDictionary<string, IProperty>
    {
        IDevice Device { get; }

        /// <summary>
        /// Each call starts a separate batch for this map's device.
        /// </summary>
        IPropertyTransaction StartTransaction();
    }
}
