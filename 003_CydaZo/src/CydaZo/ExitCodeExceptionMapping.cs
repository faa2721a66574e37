/*
 * Turns an exception raised during a firmware update run into the exit code the tool returns. Each
 * known exception type has its own code, grouped by where it arises: device info and matching,
 * firmware validation, updater creation and log file creation. Anything unrecognised becomes
 * UnknownError.
 */
using System;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.DeviceApis.FirmwareUpdate.Preconditions;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;
using CydaZo.Logging;

namespace CydaZo
{
    internal static class ExitCodeExceptionMapping
    {
        /// <summary>
        /// Only the exception passed in is matched, not its InnerException. So an exception that
        /// wraps, say, a HeadsetNotConnectedException gets UnknownError rather than
        /// HeadsetNotConnected. A null argument matches no type pattern and also ends in
        /// UnknownError.
        /// </summary>
        public static ExitCode GetExitCode(Exception ex)
        {
            // Cases are tested top to bottom and the first type match wins. A derived exception
            // type placed below its base type here would never be reached, so keep more specific
            // types above more general ones when adding cases.
            switch(ex)
            {
                // Device mach errors
                case DeviceInfoNotFoundException _:
                    return ExitCode.DeviceInfoXmlFileNotFound;
                case DeviceInfoFormatException _:
                    return ExitCode.DeviceInfoXmlFileSyntaxError;
                case CannotOpenFirmwareFileException _:
                    return ExitCode.CannotOpenFirmwareFile;
                case InvalidBuildVectorException _:
                    return ExitCode.InvalidBuildVector;
                case FirmwareUpdateNotSupportedForDeviceException _:
                    return ExitCode.FirmwareUpdateNotSupportedForThisDevice;
                case FirmwareUpdateNotSupportedInThisVersionException _:
                    return ExitCode.FirmwareUpdateNotSupportedByThisVersion;
                case RegionNotFoundInBuildVectorException _:
                    return ExitCode.RegionNotFoundInBuildVector;
                case LanguageNotFoundInBuildVectorException _:
                    return ExitCode.LanguageNotFoundInBuildVector;
                case TargetMismatchException _:
                    return ExitCode.FirmwareFileDoesNotMatchDevice;

                // FwValidator
                case FirmwareAlreadyUpToDateException _:
                    return ExitCode.FirmwareAlreadyUpToDate;
                case BatteryTooLowForOtaUpdateException _:
                    return ExitCode.BatteryLevelTooLowForOtaUpdate;
                case ChargingCaseBatteryLevelTooLowException _:
                    return ExitCode.ChargingCaseBatteryLevelTooLow;
                case PreconditionsNotSatisfiedException _:
                    return ExitCode.PreconditionsNotSatisfied;
                case DowngradeNotAllowedException _:
                    return ExitCode.DowngradeNotAllowed;
                // This case and the next both give UnsupportedProtocol, so the exit code alone
                // does not show which of the two was thrown.
                case FirmwareUpdateProtocolException _:
                    return ExitCode.UnsupportedProtocol;
                case UnknownFirmwareUpdateProtocolException _:
                    return ExitCode.UnsupportedProtocol;
                // The exit code name tells the user to connect a USB cable.
                case OtaNotSupportedException _:
                    return ExitCode.FailedToCreateOtaFwUpdaterConnectUsbCable;
                case HeadsetNotConnectedException _:
                    return ExitCode.HeadsetNotConnected;
                case HeadsetNotDockedException _:
                    return ExitCode.HeadsetNotDocked;

                // FirmwareUpdater.CreateFwUpdater
                case FirmwareUpdateNotSupportedOnArmException _:
                    return ExitCode.FirmwareUpdateNotSupportedOnArmProcessor;
                case CreateFirmwareUpdaterException _:
                    return ExitCode.FailedToCreateFirmwareUpdater;
                case DfuDriverLoadingException _:
                    return ExitCode.FailedToLoadDfuDriver;
                case DeviceManagementException _:
                    return ExitCode.FailedToInitializeDeviceManager;
                case NoMatchingDeviceException _:
                    return ExitCode.NoMatchingDeviceAttached;
                case FailedToStartUpdateException _:
                    return ExitCode.FailedToStartFwUpdate;
                case FirmwareUpdateFailedException _:
                    return ExitCode.FirmwareUpdateFailed;
                case DeviceMatchingException _:
                    return ExitCode.ConflictingDeviceIds;
                case AmbiguousDeviceIdentificationException _:
                    return ExitCode.AmbiguousDeviceIds;

                // Log creation
                case LogFileCreationException _:
                    return ExitCode.FailedToCreateLogFile;
                // Every unlisted exception type lands here, including ones from the runtime such
                // as IO errors.
                default:
                    return ExitCode.UnknownError;
            }
        }
    }
}
