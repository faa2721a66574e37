/*
 * Binds one named property to a device and forwards reads, writes, executes and watches to the
 * backend definition found under that name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Properties
{
    internal class Property : IPropertyInternal
    {
        private readonly IDeviceInternal device;
        private readonly IReadOnlyDictionary<string, IBackendProperty> definition;

        /// <summary>
        /// The definition is looked up on every access rather than stored, so when PropertyFactory
        /// refills the dictionary it shares with this object, the new definition takes effect here;
        /// a name that is no longer present makes the indexer throw KeyNotFoundException.
        /// </summary>
        private IBackendProperty BackendProperty => definition[Name];

        public bool IsReadOnly => BackendProperty.IsReadOnly;
        public bool IsWriteOnly => BackendProperty.IsWriteOnly;
        public bool IsReadWrite => BackendProperty.IsReadWrite;
        public bool IsExecutable => BackendProperty.IsExecutable;
        public bool IsWatchable => BackendProperty.IsWatchable;

        /// <summary>
        /// PropertyTransaction uses this flag to decide which commands must be sent inside config
        /// mode.
        /// </summary>
        public bool MayResetDevice => BackendProperty.NeedsConfigMode;


        public string Name { get; }

        internal Property(string id, IDevice device, IReadOnlyDictionary<string, IBackendProperty> definition)
        {
            this.Name = id;
            // The cast throws InvalidCastException if the device does not also implement
            // IDeviceInternal.
            this.device = (IDeviceInternal) device;
            this.definition = definition;
        }

        public Task<PropertyValue> Get()
        {
            return BackendProperty.Get(device);
        }

        public Task Set(PropertyValue value)
        {
            return BackendProperty.Set(device, value);
        }

        public Task Execute()
        {
            return BackendProperty.Execute(device);
        }

        /// <summary>
        /// Each read of Watch calls the backend's Watch again and returns a new observable.
        /// </summary>
        public IObservable<PropertyValue> Watch => BackendProperty.Watch(device);

        public IDeviceInternal Device => device;

        public IOperation ReadOperation => BackendProperty.ReadOperation;
    }
}
