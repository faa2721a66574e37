using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Commands;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// Collects property Set and Execute commands and sends them once on Commit, in two phases.
    /// Commands whose properties do not reset the device go first. The rest are sent inside a
    /// device config-mode session that is always closed afterwards. Completed commands are recorded
    /// so that any failure can report what was not yet applied.
    /// </summary>
    internal class PropertyTransaction : IPropertyTransaction
    {
        private readonly PropertyMap properties;
        /// <summary>
        /// Commands in the order they were added; a null value marks an Execute, and the same
        /// property may appear more than once.
        /// </summary>
        private readonly List<(IPropertyInternal Property, PropertyValue Value)> commandList = new List<(IPropertyInternal, PropertyValue)>();
        private readonly List<(IPropertyInternal Property, PropertyValue Value)> completed = new List<(IPropertyInternal Property, PropertyValue Value)>();
        /// <summary>
        /// Set before any command is sent, so a commit that fails partway cannot be retried on the
        /// same transaction.
        /// </summary>
        private bool isCommitted = false;

        public PropertyTransaction(PropertyMap properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// Except is a set difference, so it drops entries equal to a completed one and also
        /// collapses repeated entries into one.
        /// </summary>
        private IEnumerable<(IProperty Property, PropertyValue value)> Uncommitted => commandList.Except(completed).Select(p => ((IProperty) p.Property, p.Value));
        /// <summary>
        /// The channel is fetched from the device on each use.
        /// </summary>
        private IGnpChannel GnpChannel => properties.Device.GetGnpChannel();

        /// <summary>
        /// Determines whether any command in the batch will require the device to be reset.
        /// </summary>
        /// <returns>True if any property in the batch may cause the device to reset. Otherwise false.</returns>
        public bool MayResetDevice()
        {
            return commandList.Any(p => p.Property.MayResetDevice);
        }

        public IPropertyTransaction Set(string property, PropertyValue value)
        {
            return AddCommand(property, value);
        }

        public IPropertyTransaction Execute(string property)
        {
            // A null value marks this entry as an Execute when commands are sent.
            return AddCommand(property, null);
        }

        public async Task Commit()
        {
            if (isCommitted)
                throw new PropertyTransactionException("Transaction already committed", Uncommitted);

            isCommitted = true;

            // Each group keeps the order in which commands were added. With A (resets), B and C
            // (resets), the device gets B, then enters config mode, then gets A and C.
            var regularCommands = commandList.Where(p => !p.Property.MayResetDevice);
            var configModeCommands = commandList.Where(p => p.Property.MayResetDevice);

            // If a regular command fails, the exception stops Commit before config mode is ever
            // entered.
            await SendCommands(regularCommands);

            if (configModeCommands.Any())
            {
                // This call sits outside the try, so if entering config mode fails, no
                // end-config-mode command is sent.
                await EnterConfigMode();

                // The finally block ends config mode even when a command fails; if ending also
                // throws, that exception replaces the command's failure.
                try
                {
                    await SendCommands(configModeCommands);
                }
                finally
                {
                    // The GNP spec says about the end config mode command: do not expect any response. So fire and forget.
                    // However, while firing and forgetting, we actually await to be able to handle exceptions.
                    await EndConfigMode();
                }
            }
        }

        private async Task SendCommands(IEnumerable<(IPropertyInternal Property, PropertyValue Value)> list)
        {
            // Commands are sent one at a time, and the first failure stops the rest.
            foreach (var (prop, v) in list)
            {
                try
                {
                    // A null value means Execute; any other value is written with Set.
                    await (v != null ? prop.Set(v) : prop.Execute());
                    // An entry counts as completed only after its call succeeds, so a failed
                    // command is still listed as uncommitted.
                    completed.Add((prop, v));
                }
                catch (FenlarioException e)
                {
                    throw new PropertyTransactionException($"Transaction failed while attempting to set {prop.Name} to value {v}. See InnerException for details.",
                        innerException: e,
                        uncommittedProperties: Uncommitted);
                }
            }
        }

        private PropertyTransaction AddCommand(string propertyName, PropertyValue value)
        {
            if (isCommitted) throw new PropertyTransactionException("Transaction already committed. You must start a new transaction", Uncommitted);

            // Unknown names are rejected when the command is added, not when it is committed.
            if (!properties.TryGetValue(propertyName, out var property))
                throw new SdkUsageException("Property not found: " + propertyName);

            commandList.Add(((IPropertyInternal) property, value));
            return this;
        }

        private async Task EnterConfigMode()
        {
            try
            {
                // The device answers the enter request with a flag, waiting at most 2.5 s (2500
                // ms); false means permission was refused. FirstAsync throws
                // InvalidOperationException if the reply sequence is empty, and that exception is
                // not wrapped here.
                var ok = await GnpChannel.Read(GnpCommands.GnpEnterConfigMode, (int)TimeSpan.FromSeconds(2.5).TotalMilliseconds).FirstAsync();
                if (!ok) throw new PropertyTransactionException("Failed to enter config mode. Permission was not granted by the device.", Uncommitted);
            }
            catch (GnpException e)
            {
                throw new PropertyTransactionException("Failed to enter config mode.", e, Uncommitted);
            }
        }

        private Task<bool> EndConfigMode()
        {
            // The device may send no reply to this command, so DefaultIfEmpty(true) turns an empty
            // response into success instead of an error from ToTask.
            return GnpChannel.Write(GnpCommands.GnpEndConfigMode, true,
                                       (int)TimeSpan.FromSeconds(2.5).TotalMilliseconds
                )
                .DefaultIfEmpty(true)
                .ToTask();
        }
    }
}
