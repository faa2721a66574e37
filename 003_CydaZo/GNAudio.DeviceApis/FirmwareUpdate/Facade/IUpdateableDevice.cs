namespace GNAudio.DeviceApis.FirmwareUpdate.Facade
{
    /// <summary>
    /// A device as the firmware updater sees it: USB, over the air through a dongle, or in recovery mode.
    /// </summary>
    public interface IUpdateableDevice
    {
        FirmwareUpdateProtocolId FirmwareUpdateProtocolId { get; }
    }
}
