namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo
{
    /// <summary>
    /// Names the DeviceInfo.xml file to use ('-x').
    /// </summary>
    public interface IDeviceInfoConfiguration
    {
        string DeviceInfoXmlFilename { get; }
    }
}
