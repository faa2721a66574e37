/*
 * Builds a device property from up to four optional operations: read, write, execute and watch.
 * The operations that are present decide the capability flags. Each action throws
 * SdkUsageException when its operation is missing. Reads and watch events take the context entry
 * "return" and convert it to a PropertyValue with the value schema. Writes convert the
 * PropertyValue to JSON, validate it against the schema when there is one, and store it under
 * "return" before performing the write operation.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Json.Schema;

namespace Fenlario.NET.Sdk.Properties {
    internal class BackendProperty : IBackendProperty
    {
        private readonly IOperation      read;
        private readonly IOperation      write;
        private readonly IOperation      execute;
        private readonly IOperation      watch;
        private readonly JsonSchema      valueSchema;
        private readonly PropertyValueTranslator translator = new PropertyValueTranslator();
        /// <summary>
        /// Any of the operations may be null. A null valueSchema makes Set skip validation.
        /// </summary>
        internal BackendProperty(IOperation read, IOperation write, IOperation execute, IOperation watch, JsonSchema valueSchema, bool needsConfigMode = false)
        {
            this.read       = read;
            this.write      = write;
            this.execute    = execute;
            this.watch      = watch;
            this.valueSchema= valueSchema;
            NeedsConfigMode = needsConfigMode;
        }

        public bool HasRead     => read        != null;
        public bool HasWrite    => write       != null;
        /// <summary>
        /// When a property has neither read nor write, IsReadOnly, IsWriteOnly and IsReadWrite are
        /// all false.
        /// </summary>
        public bool IsReadOnly  => HasRead  && !HasWrite;
        public bool IsWriteOnly => HasWrite && !HasRead;
        public bool IsReadWrite => HasRead  &&  HasWrite;
        public bool IsExecutable=> execute     != null;
        public bool IsWatchable => watch       != null;
        public bool NeedsConfigMode { get; set; }

        public Task<PropertyValue> Get(IDeviceInternal device)
        {
            if (read == null) throw new SdkUsageException("Cannot get property");
            // The read starts from an empty context and expects its result context to carry the
            // value under "return".
            return read.Perform(new Context(), device)
                .Select(ctx => translator.ToPropertyValue(ctx["return"], valueSchema)).ToTask();
        }

        public Task Set(IDeviceInternal device, PropertyValue value)
        {
            if (write == null) throw new SdkUsageException("Cannot set property");
            var jsonValue = translator.ToJsonValue(value);
            // Validation runs before the write operation is performed, so an invalid value throws
            // without the device being touched.
            valueSchema?.ValidateWithException(jsonValue.ToJsonElement(), "Invalid value");
            var ctx = new Context{
                { "return", jsonValue }
            };
            return write.Perform(ctx, device).ToTask();
        }
        public Task Execute(IDeviceInternal device) {
            if (execute == null) throw new SdkUsageException("Cannot execute property");
            return execute.Perform(new Context(), device).ToTask();
        }

        public IObservable<PropertyValue> Watch(IDeviceInternal device) {
            if (watch == null) throw new SdkUsageException("Cannot watch property");
            // Unlike Get, this stays an observable, and each context the watch emits is converted
            // separately.
            return watch.Perform(new Context(), device).Select(ctx => translator.ToPropertyValue(ctx["return"], valueSchema));
        }

        public IOperation ReadOperation => read;
        
    }
}
