namespace GNAudio.DeviceApis.FirmwareUpdate
{
    /// <summary>
    /// Identifies a firmware update protocol by its number, as DeviceInfo.xml and the '-protocol' option give it.
    /// </summary>
    public enum FirmwareUpdateProtocolId
    {
    }
}
