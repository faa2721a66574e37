namespace GNAudio.DeviceApis.FirmwareUpdate
{
    /// <summary>
    /// A firmware update precondition that the device does not satisfy.
    /// </summary>
    public enum PreconditionStatusCode
    {
        BatteryTooLowForUpdate,
        ChargingCaseBatteryTooLow,
        FirmwareUpdateIsNotSupported,
        HeadsetNotDocked,

        /// <summary>The device does not offer the firmware update protocol asked for.</summary>
        ProtocolNotSupported
    }
}
