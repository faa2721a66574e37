namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    /// <summary>
    /// A device that is already attached in firmware-update (recovery) mode.
    /// </summary>
    public interface IRecoverableDevice
    {
        string Name { get; }
        FirmwareUpdateProtocolId FirmwareUpdateProtocolId { get; }
    }
}
