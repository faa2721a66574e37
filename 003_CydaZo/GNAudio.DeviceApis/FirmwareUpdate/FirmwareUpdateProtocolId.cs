namespace GNAudio.DeviceApis.FirmwareUpdate
{
    /// <summary>
    /// Identifies a firmware update protocol by its number, as DeviceInfo.xml and the '-protocol' option give it.
    /// </summary>
    public enum FirmwareUpdateProtocolId
    {
        /// <summary>The image is sent over GNP to the device attached by USB in firmware-update mode.</summary>
        UsbGnp = 1,

        /// <summary>The image is sent over GNP through the dongle to the headset behind it.</summary>
        OverTheAir = 2
    }
}
