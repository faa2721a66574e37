using System.Collections.Generic;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.GnProtocol;
using GNAudio.DeviceApis.GnProtocol.UsbHid;

namespace GNAudio.DeviceApis.FirmwareUpdate.Preconditions
{
    /// <summary>
    /// Reads from the device what a firmware update needs: the protocol, enough battery, a docked headset.
    /// </summary>
    public class ProtocolPreconditionChecker
    {
        /// <summary>
        /// The battery level in percent below which an update is not started.
        /// </summary>
        public const int MinimumBatteryLevel = 20;

        private readonly UsbHidGnpDevice device;
        private readonly Address address;
        private readonly bool protocolSupported;
        private readonly bool overTheAir;

        internal ProtocolPreconditionChecker(IDevice device, Address address, bool protocolSupported, bool overTheAir)
        {
            this.device = (UsbHidGnpDevice)device;
            this.address = address;
            this.protocolSupported = protocolSupported;
            this.overTheAir = overTheAir;
        }

        public ProtocolPreconditionStatus CheckFirmwareUpdatePreconditions()
        {
            var missing = new List<PreconditionStatusCode>();
            if (!this.protocolSupported)
            {
                missing.Add(PreconditionStatusCode.ProtocolNotSupported);
            }

            if (this.Read(FirmwareUpdateCommands.Battery) is < MinimumBatteryLevel)
            {
                missing.Add(PreconditionStatusCode.BatteryTooLowForUpdate);
            }

            if (this.overTheAir && this.Read(FirmwareUpdateCommands.ChargingCaseBattery) is < MinimumBatteryLevel)
            {
                missing.Add(PreconditionStatusCode.ChargingCaseBatteryTooLow);
            }

            if (this.overTheAir && this.Read(FirmwareUpdateCommands.Docked) is false)
            {
                missing.Add(PreconditionStatusCode.HeadsetNotDocked);
            }

            return new ProtocolPreconditionStatus(missing);
        }

        /// <summary>
        /// The value, or null when the device has no such status (it answers NACK).
        /// </summary>
        private T? Read<T>(Fenlario.NET.Sdk.VELDAZO.Types.IGnpReadCommand<T> command) where T : struct
        {
            try
            {
                return this.device.Channel.Get(command, this.address);
            }
            catch (GnpNackException)
            {
                return null;
            }
        }
    }
}
