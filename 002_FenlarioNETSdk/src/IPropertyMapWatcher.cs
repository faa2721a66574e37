using System;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// Watches the properties of a property map for changes on the device.
    /// </summary>
    public interface IPropertyMapWatcher
    {
        /// <summary>
        /// Emits a property and its new value whenever the value changes on the device.
        /// </summary>
        IObservable<(IProperty Property, PropertyValue Value)> Changes { get; }
    }
}
