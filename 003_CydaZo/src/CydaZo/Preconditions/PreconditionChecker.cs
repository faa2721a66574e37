/*
 * Collects every reason a firmware update cannot go ahead for the device picked by the
 * command-line matcher, instead of stopping at the first. Three groups are gathered in order.
 * First comes the busy flag. Second come exceptions from validating the firmware zip against the
 * loaded constraints and the configured language, region and tune region. Third come protocol
 * checks chosen by whether the device is reached over USB or over the air. Each failure becomes an
 * exit code in a builder, and the built status lists them in that order; an empty list means every
 * check passed.
 */
using System;
using System.Collections.Generic;
using CydaZo.Configuration;
using GNAudio.DeviceApis.FirmwareUpdate;
using CydaZo.FirmwareUpdate;
using CydaZo.Matching;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Constraints;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.DeviceApis.FirmwareUpdate.Preconditions;

namespace CydaZo.Preconditions
{
    internal class PreconditionChecker : IPreconditionChecker
    {
        private readonly ICommandLineQueryDeviceMatcher matcher;
        private readonly IProtocolPreconditionCheckerFactory protocolCheckerFactory;
        private readonly IBuildVectorValidator buildVectorValidator;
        private readonly IFirmwareConstraintsService constraintsService;

        public PreconditionChecker(ICommandLineQueryDeviceMatcher matcher, IProtocolPreconditionCheckerFactory protocolCheckerFactory, 
            IBuildVectorValidator buildVectorValidator, IFirmwareConstraintsService constraintsService)
        {
            this.matcher = matcher;
            this.protocolCheckerFactory = protocolCheckerFactory;
            this.buildVectorValidator = buildVectorValidator;
            this.constraintsService = constraintsService;
        }

        public PreconditionStatus CheckFirmwareUpdatePreconditions(FirmwareUpdateProtocolId? protocolId,
            string zipFilename, FirmwareConfiguration configuration)
        {
            var matchingDevice = matcher.GetMatchingDevice();
            var builder = GetGeneralPreconditionStatus(matchingDevice);

            // Build-vector problems come back as exit codes rather than exceptions, so the
            // protocol checks below still run even when the zip is rejected.
            foreach (var exitCode in GetBuildVectorPreconditions(zipFilename, matchingDevice.GetUpdatableDevice(), configuration))
            {
                builder.Add(exitCode);
            }

            try
            {
                var statusCode = CheckProtocolPreconditions(matchingDevice.GetUpdatableDevice(), protocolId);
                builder.Add(statusCode);
            }
            catch (OtaNotSupportedException)
            {
                // When the over-the-air path reports OTA as unsupported, the result asks for a USB
                // connection instead of aborting the whole check.
                builder.Add(ExitCode.FailedToCreateOtaFwUpdaterConnectUsbCable);
            }

            return builder.Build();
        }

        private PreconditionStatusBuilder GetGeneralPreconditionStatus(Devices.Matching.MatchingDevice matchingDevice)
        {
            var builder = new PreconditionStatusBuilder();

            if (matchingDevice.IsBusy)
            {
                builder.Add(ExitCode.DeviceBusy);
            }

            return builder;
        }

        private IEnumerable<ExitCode> GetBuildVectorPreconditions(string zipFilename, 
            IUpdateableDevice device, FirmwareConfiguration configuration)
        {
            var exitCodes = new List<ExitCode>();
            // Validation stops at the first exception it throws, so this method returns at most
            // one exit code even if several things are wrong with the zip.
            try
            {
                buildVectorValidator.ValidateBuildVectorFile(constraintsService.LoadConstraintsFromFile(null), 
                zipFilename, device, configuration.LanguageCode, configuration.Region, configuration.TuneRegion);

            }
            catch (InvalidBuildVectorException)
            {
                exitCodes.Add(ExitCode.InvalidBuildVector);
            }
            catch (TargetMismatchException)
            {
                exitCodes.Add(ExitCode.FirmwareFileDoesNotMatchDevice);
            }
            catch (LanguageNotFoundInBuildVectorException)
            {
                exitCodes.Add(ExitCode.LanguageNotFoundInBuildVector);
            }
            catch (RegionNotFoundInBuildVectorException)
            {
                exitCodes.Add(ExitCode.RegionNotFoundInBuildVector);
            }
            catch (TuneRegionNotFoundInBuildVectorException)
            {
                exitCodes.Add(ExitCode.RegionNotFoundInBuildVector);
            }
            catch (DowngradeNotAllowedException)
            {
                exitCodes.Add(ExitCode.DowngradeNotAllowed);
            }
            catch (Exception)
            {
                // Catches everything else, including a failure while loading the constraints
                // inside the try, as a generic unsatisfied-preconditions code; the specific
                // catches above must stay before this one.
                exitCodes.Add(ExitCode.PreconditionsNotSatisfied);
            }

            return exitCodes;
        }

        private ProtocolPreconditionStatus CheckProtocolPreconditions(IUpdateableDevice device,
            FirmwareUpdateProtocolId? protocolId)
        {
            // Dispatches on the runtime device type; any other kind of device gets an empty OK
            // status and adds no exit codes.
            switch (device)
            {
                case UsbUpdatableDevice usbDevice:
                    return GetUsbPreconditions(usbDevice, protocolId);
                case OtaUpdatableDevice otaDevice:
                    return GetOtaPreconditions(otaDevice, protocolId);
                default:
                    return ProtocolPreconditionStatus.Ok();
            }
        }

        private ProtocolPreconditionStatus GetUsbPreconditions(UsbUpdatableDevice usbDevice,
            FirmwareUpdateProtocolId? protocolId)
        {
            // Without an explicit protocol, the factory overload taking only the device is used,
            // leaving the protocol choice to the factory; otherwise the given protocol is passed
            // on.
            var checker = protocolId == null
                ? protocolCheckerFactory.CreateUsbPreconditionChecker(usbDevice.FwuDevice)
                : protocolCheckerFactory.CreateUsbPreconditionChecker(usbDevice.FwuDevice, protocolId.Value);
            return checker.CheckFirmwareUpdatePreconditions();
        }

        private ProtocolPreconditionStatus GetOtaPreconditions(OtaUpdatableDevice otaDevice,
            FirmwareUpdateProtocolId? protocolId)
        {
            // Same choice as for USB, but the over-the-air checker needs both the parent device
            // and the child device reached through it.
            var checker = protocolId == null
                ? protocolCheckerFactory.CreateOtaPreconditionChecker(otaDevice.ParentDevice, otaDevice.ChildDevice)
                : protocolCheckerFactory.CreateOtaPreconditionChecker(otaDevice.ParentDevice, otaDevice.ChildDevice, protocolId.Value);
            return checker.CheckFirmwareUpdatePreconditions();
        }
    }
}
