/*
 * Adds the owning device and the read pipeline that PropertyMapWatcher uses.
 */
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Properties
{
    internal interface IPropertyInternal : IProperty
    {
        IDeviceInternal Device { get; }

        IOperation ReadOperation { get; }
    }
}
