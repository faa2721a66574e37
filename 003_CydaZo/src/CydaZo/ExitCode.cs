/*
 * Enumerates the results a firmware update run can end with. Each member has an integer value, and
 * every member except Success carries a human-readable message in a Description attribute. Success
 * is 0 and AlreadyRunning is set to 1. Every later member takes the previous value plus one, so
 * the numbers depend only on declaration order. Several members share the same description text,
 * so a message alone does not identify a member.
 */
using System.ComponentModel;

namespace CydaZo
{
    public enum ExitCode
    {
        /// <summary>
        /// The only member set to 0, and the only member without a Description attribute.
        /// </summary>
        Success = 0,
        /// <summary>
        /// Set to 1. The members after it count up from here, so MissingArguments is 2 and
        /// InvalidArguments is 3.
        /// </summary>
        [Description("A firmware update is already in progress. Only one firmware update can be running at a time.")]
        AlreadyRunning = 1,
        [Description("One or more required arguments are missing.")]
        MissingArguments,
        [Description("One or more arguments are invalid.")]
        InvalidArguments,
        [Description("The specified firmware file does not exist or is invalid.")]
        CannotOpenFirmwareFile,
        [Description("The specified firmware file is invalid.")]
        InvalidFirmwareFile,
        [Description("The specified firmware file does not match the device.")]
        FirmwareFileDoesNotMatchDevice,
        [Description("Failed to initialize device manager.")]
        FailedToInitializeDeviceManager,
        [Description("No matching device attached.")]
        NoMatchingDeviceAttached,
        [Description("Failed to create firmware updater.")]
        FailedToCreateFirmwareUpdater,
        [Description("Headset not docked.")]
        HeadsetNotDocked,
        [Description("Headset not connected.")]
        HeadsetNotConnected,
        [Description("Failed to load DFU driver.")]
        FailedToLoadDfuDriver,
        [Description("The specified region is not supported by the firmware.")]
        RegionNotFoundInBuildVector,
        [Description("The specified language is not supported by the firmware.")]
        LanguageNotFoundInBuildVector,
        [Description("The information in the specified firmware file is not in a valid format.")]
        InvalidBuildVector,
        [Description("Preconditions not satisfied.")]
        PreconditionsNotSatisfied,
        [Description("Failed to start firmware update.")]
        FailedToStartFwUpdate,
        [Description("Firmware update failed.")]
        FirmwareUpdateFailed,
        [Description("Return to normal mode timeout.")]
        ReturnToNormalModeTimeout,
        [Description("The DeviceInfo.xml file could not be found.")]
        DeviceInfoXmlFileNotFound,
        [Description("The DeviceInfo.xml file is invalid.")]
        DeviceInfoXmlFileSyntaxError,
        [Description("The device firmware is already up to date.")]
        FirmwareAlreadyUpToDate,
        [Description("The device is on a newer firmware and downgrading is not allowed.")]
        DowngradeNotAllowed,
        [Description("Firmware update not supported by this version")]
        FirmwareUpdateNotSupportedByThisVersion,
        /// <summary>
        /// The SuccessBut members report a finished update that still needs a follow-up step, yet
        /// none of them is 0. This one is 25, the serial-number member is 26 and the cradle member
        /// is 28.
        /// </summary>
        [Description("Firmware update was successful, but a power cycle of the device is required.")]
        SuccessButPowerCycleRequired,
        [Description("Firmware update was successful, but the serial number could not be updated.")]
        SuccessButSerialNumberUpdateFailed,
        [Description("An unexpected error occurred.")]
        UnknownError,
        [Description("Firmware update was successful, but earbuds must be placed in cradle.")]
        SuccessButEarbudsMustBePlacedInCradle,
        [Description("The battery level of the device is too low for an Over-the-Air update.")]
        BatteryLevelTooLowForOtaUpdate,
        [Description("The device could not be updated Over-the-Air. Please connect a USB cable.")]
        FailedToCreateOtaFwUpdaterConnectUsbCable,
        [Description("The device does not support firmware update.")]
        FirmwareUpdateNotSupportedForThisDevice,
        /// <summary>
        /// This member, the next two (32 to 34) and AccessToVolumeDenied (38) keep their slots even
        /// though their descriptions say they are unused on Windows. Removing or reordering any of
        /// them would shift the value of every member after it.
        /// </summary>
        [Description("Not used on the Windows platform.")]
        SystemExtensionNeedsUserApproval,
        [Description("Not used on the Windows platform.")]
        SystemExtensionNeedsReboot,
        [Description("Not used on the Windows platform.")]
        SystemExtensionActivationFailed,
        [Description("The provided device identification parameters are in conflict with each other.")]
        ConflictingDeviceIds,
        [Description("Multiple devices match the provided device identification parameters.")]
        AmbiguousDeviceIds,
        [Description("Firmware update of the device is not supported on ARM processor.")]
        FirmwareUpdateNotSupportedOnArmProcessor,
        [Description("Not used on the Windows platform.")]
        AccessToVolumeDenied,
        [Description("Could not create log file in specified directory.")]
        FailedToCreateLogFile,
        [Description("The device is currently busy in a call or streaming. Firmware update aborted.")]
        DeviceBusy,
        [Description("Firmware update was canceled as the USB mass storage device could not be detected.")]
        FailedToDetectUsbMassStorageDevice,
        [Description("The battery level of the charging case is too low to run the update.")]
        ChargingCaseBatteryLevelTooLow,
        /// <summary>
        /// The last member, with value 43. Appending new members after it leaves all existing
        /// values unchanged, while inserting one earlier renumbers everything that follows.
        /// </summary>
        [Description("The specified firmware update protocol is not supported by the device.")]
        UnsupportedProtocol,
    }
}
