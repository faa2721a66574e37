namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo
{
    /// <summary>
    /// Names the folder that holds the added device firmware update info files.
    /// </summary>
    public interface IFirmwareUpdateInfoSettings
    {
        string FirmwareUpdateInfoPath { get; }
    }
}
