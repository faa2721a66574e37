namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    /// <summary>
    /// GNP command numbers. 0xFE (NACK) and 0xFF (ACK) are reserved for replies.
    /// </summary>
    internal enum GnpCommand : byte
    {
        GetConfig = 0x01,
        EnterConfig = 0x02,
        Firmware = 0x03,
        IdSys = 0x04,
        Status = 0x05,
        Log = 0x06,
        SoftphoneSys = 0x07,
        DeviceEvent = 0x08,
        Setting = 0x09,
        FirmwareUpdate = 0x10
    }
}
