using GNAudio.DeviceApis.FirmwareUpdate;

namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    /// <summary>
    /// A firmware update protocol a device supports.
    /// </summary>
    public class FirmwareUpdateProtocol
    {
        /// <summary>
        /// No equality is defined, so compare two protocols by Id, not by instance.
        /// </summary>
        public FirmwareUpdateProtocol(FirmwareUpdateProtocolId id)
        {
            this.Id = id;
        }

        public FirmwareUpdateProtocolId Id { get; }
    }
}
