using System;
using System.Threading.Tasks;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// One property of one device.
    /// </summary>
    public interface IProperty
    {
        string Name { get; }

        bool IsReadOnly { get; }
        bool IsWriteOnly { get; }
        bool IsReadWrite { get; }
        bool IsExecutable { get; }
        bool IsWatchable { get; }

        /// <summary>
        /// Gets whether setting or executing the property needs config mode, after which the device resets.
        /// </summary>
        bool MayResetDevice { get; }

        Task<PropertyValue> Get();

        Task Set(PropertyValue value);

        Task Execute();

        /// <summary>
        /// Exposed as a property rather than a method; values arrive only while subscribed.
        /// </summary>
        IObservable<PropertyValue> Watch { get; }
    }
}
