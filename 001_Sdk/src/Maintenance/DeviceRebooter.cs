using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Commands;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.Maintenance
{
    /// <summary>
    /// Class encapsulating programmatic reboot of Fenlario devices.
    /// </summary>
    /// <remarks>
    /// Reboot may be denied by the device if the device is currently in a call.
    /// </remarks>
    public class DeviceRebooter : IDeviceRebooter
    {
        /// <summary>
        /// Builds a new exception on every access, so each throw carries its own stack trace.
        /// </summary>
        private static DeviceStateException DenyRebootException => new("The device refused to reboot. It may be in a call.");

        /// <summary>
        /// Reboots the device.
        /// </summary>
        /// <exception cref="FeatureNotSupportedException">The device does not support programmatic reboot.</exception>
        /// <exception cref="DeviceStateException">The device refused to reboot. It may be in a call.</exception>
        /// <exception cref="UnexpectedException">The device reboot failed unexpectedly.</exception>
        public async Task Reboot(IDevice device)
        {
            var gnpChannel = device.GetGnpChannel();
            // The reboot is done by entering config mode and then ending it. Ending only runs if
            // entering did not throw.
            await EnterConfigMode(gnpChannel);
            await EndConfigMode(gnpChannel);
        }

        private async Task EnterConfigMode(IGnpChannel gnpChannel)
        {
            try
            {
                // Any reply other than true is treated as a refusal.
                if (await gnpChannel.Read(GnpCommands.GnpEnterConfigMode).FirstAsync() != true)
                {
                    throw DenyRebootException;
                }
            }
            catch (UnsupportedRequestException)
            {
                throw new FeatureNotSupportedException(
                    "The device does not support programmatic reboot"
                );
            }
            catch (NackException e) when (e.SubCommand == NackSubcommand.AccessDenied)
            {
                throw DenyRebootException;
            }
            catch (GnpException e)
            {
                throw new UnexpectedException(
                    "The device could not be rebooted", e
                );
            }
        }

        private Task<bool> EndConfigMode(IGnpChannel gnpChannel)
        {
            // A write that completes without a value counts as success. Without DefaultIfEmpty,
            // ToTask would fault on the empty sequence.
            return gnpChannel.Write(GnpCommands.GnpEndConfigMode, true).DefaultIfEmpty(true).ToTask();
        }
    }
}
