/*
 * Moves a device from normal mode into DFU mode and then appends its firmware version to the USB
 * serial number, using two one-shot thread-pool timers as a small state machine.
 * AppendFirmwareVersionToSerialNumber(dfuPid) first waits, checking every 100 ms, for any device
 * already showing the DFU product ID to go away. After that, the device-detection timer finds the
 * matching normal-mode device, reads its version and switches it to DFU mode. It then waits for
 * the DFU product ID to appear and writes the serial number. Each outcome is reported through
 * ProgressChanged, and the timer is disposed before any final status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BluecorePsKeyApi;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.UsbDeviceInformation;
using GNAudio.DeviceApis.UsbDeviceScanning;
using Microsoft.Extensions.Logging;

namespace CydaZo.Helpers
{
    internal class CsrSerialNumberModifier
    {
        /// <summary>
        /// The count is raised before the comparison, so the 21st consecutive miss within one
        /// detection phase reports a timeout.
        /// </summary>
        private const int MAX_DEVICE_DETECTION_RETRIES = 20;
        /// <summary>
        /// With 100 ms between checks, a device that still shows the DFU product ID after about two
        /// seconds of checks is reported as DeviceAlreadyInDfuMode.
        /// </summary>
        private const int MAX_NORMAL_MODE_DETECTION_RETRIES = 20;

        public delegate void ProgressHandler(ProgressStatus status);
        /// <summary>
        /// DetectingDeviceInDfuMode is the only progress value. Every other value is raised only
        /// after the timer that would continue has been disposed, so it ends the operation.
        /// </summary>
        public enum ProgressStatus
        {
            NormalModeDeviceDetectionTimeout,
            DeviceAlreadyInDfuMode,
            EnterDfuModeFailed,
            DetectingDeviceInDfuMode,
            DfuModeDeviceDetectionTimeout,
            Completed,
            Failed,
        }

        /// <summary>
        /// Selects what a device-detection tick does. It only moves forward, from the normal-mode
        /// search to the DFU-mode search.
        /// </summary>
        enum InternalState
        {
            DetectingDeviceInNormalMode,
            DetectingDeviceInDfuMode,
        }

        /// <summary>
        /// Raised from timer callbacks on thread-pool threads, not on the thread that called
        /// AppendFirmwareVersionToSerialNumber.
        /// </summary>
        public event ProgressHandler ProgressChanged;

        private readonly ILogger logger;
        private readonly bool isUsbOta;
        private readonly IUsbDeviceInfoService deviceInfoService;
        private readonly IDeviceFactory deviceFactory;
        private readonly SerialNumber serialNumber;
        private readonly IDriverService driverService;
        private readonly System.Threading.Timer deviceDetectionTimer;
        private readonly System.Threading.Timer normalModeDetectionTimer;

        /// <summary>
        /// Shared by both detection states and reset to zero when the normal-mode search starts and
        /// again after the device is switched to DFU mode.
        /// </summary>
        private int deviceDetectionRetryCount;
        private int normalModeDetectionRetryCount;
        private int dfuModePid;
        /// <summary>
        /// Captured from the normal-mode device before the switch, and written by
        /// ChangeSerialNumber once the DFU device appears.
        /// </summary>
        private string serialNumberAppendix;

        private InternalState currentState;

        public CsrSerialNumberModifier(ILogger logger, bool isUsbOta, IUsbDeviceInfoService deviceInfoService, IDeviceFactory deviceFactory, SerialNumber serialNumber, IDriverService driverService)
        {
            this.logger = logger;
            this.isUsbOta = isUsbOta;
            this.deviceInfoService = deviceInfoService;
            this.deviceFactory = deviceFactory;
            this.serialNumber = serialNumber;
            this.driverService = driverService;

            // Created with only a callback, so neither timer fires until Change schedules it.
            // Every Change uses Timeout.Infinite as the period, so each tick is one-shot and the
            // next tick happens only when code reschedules it.
            deviceDetectionTimer = new Timer(this.DeviceDetectionTimerTick);
            normalModeDetectionTimer = new Timer(this.NormalModeDetectionTimerTick);

            currentState = InternalState.DetectingDeviceInNormalMode;
        }

        /// <summary>
        /// Stores the DFU product ID that all later checks use, then runs the first presence check
        /// at once on the caller's thread.
        /// </summary>
        public void AppendFirmwareVersionToSerialNumber(int dfuPid)
        {
            dfuModePid = dfuPid;
            AppendFirmwareVersionToSerialNumber();
        }

        private void AppendFirmwareVersionToSerialNumber()
        {

            var deviceInfoFound = deviceInfoService.GetAttachedUsbDevices(VendorId.Fenlario).Any(p => p.ProductId.Value == dfuModePid);

            if (deviceInfoFound)
            {
                if (++normalModeDetectionRetryCount > MAX_NORMAL_MODE_DETECTION_RETRIES)
                {
                    normalModeDetectionTimer.Dispose();
                    ProgressChanged?.Invoke(ProgressStatus.DeviceAlreadyInDfuMode);
                }
                else
                {
                    logger.LogDebug("CsrSerialNumberModifier: Device is still in DFU mode. Restart retry timer.");
                    // Rechecks in 100 ms through NormalModeDetectionTimerTick, which calls back
                    // into this method.
                    normalModeDetectionTimer.Change(100, Timeout.Infinite);
                }
            }
            else
            {
                normalModeDetectionTimer.Dispose();

                logger.LogDebug("CsrSerialNumberModifier: Starting device detection timer");

                deviceDetectionRetryCount = 0;
                // The first normal-mode search waits 10 s for USB OTA and 3 s otherwise, the same
                // delay the normal-mode state uses between retries.
                deviceDetectionTimer.Change((isUsbOta ? 10000 : 3000), Timeout.Infinite);
            }
        }

        private void DeviceDetectionTimerTick(object state)
        {
            // While a driver installation is running, the tick is retried every 2 s without
            // counting toward the retry limit or changing state.
            if (driverService.IsDriverInstallationInProgress())
            {
                logger.LogDebug("CsrSerialNumberModifier: Driver installation is in progress");

                // Retry after 2 sec
                deviceDetectionTimer.Change(2000, Timeout.Infinite);
                return;
            }

            switch (currentState)
            {
                case InternalState.DetectingDeviceInNormalMode:
                    {
                        var availableDevicesInNormalMode = new List<IDevice>();
                        var availableDevicesInUpdateMode = new List<IRecoverableDevice>();
                        IDevice deviceInNormalModeUnderUpdate = null;

                        GetAvailableDevices(availableDevicesInNormalMode, availableDevicesInUpdateMode);

                        // Keeps the first device whose DFU product ID matches and, when a serial
                        // number was given, whose serial number also matches. Every device not
                        // kept is disposed here.
                        foreach (var device in availableDevicesInNormalMode)
                        {
                            if (deviceInNormalModeUnderUpdate == null && device.FirmwareUpdateModeProductId.Value == dfuModePid)
                            {
                                if (serialNumber != null)
                                {
                                    var serialNumberInNormalMode = device.GetSerialNumber((int)device.PrimaryGnpAddress);

                                    if (serialNumber == serialNumberInNormalMode)
                                    {
                                        deviceInNormalModeUnderUpdate = device;
                                    }
                                    else
                                    {
                                        device.Dispose();
                                    }
                                }
                                else
                                {
                                    deviceInNormalModeUnderUpdate = device;
                                }
                            }
                            else
                            {
                                device.Dispose();
                            }
                        }

                        if (deviceInNormalModeUnderUpdate == null)
                        {
                            if (++deviceDetectionRetryCount > MAX_DEVICE_DETECTION_RETRIES)
                            {
                                deviceDetectionTimer.Dispose();
                                ProgressChanged?.Invoke(ProgressStatus.NormalModeDeviceDetectionTimeout);
                                return;
                            }

                            deviceDetectionTimer.Change((isUsbOta ? 10000 : 3000), Timeout.Infinite);
                            return;
                        }

                        try
                        {
                            // Each version part is formatted as at least two uppercase hex digits,
                            // so version 1.10.3 gives "010A03", while a part above 255 gives three
                            // or more digits.
                            serialNumberAppendix = $"{deviceInNormalModeUnderUpdate.FirmwareVersion.Version.Major:X02}{deviceInNormalModeUnderUpdate.FirmwareVersion.Version.Minor:X02}{deviceInNormalModeUnderUpdate.FirmwareVersion.Version.Build:X02}";

                            // The state moves to the DFU-mode search only if this call does not
                            // throw. On an exception the timer is disposed and EnterDfuModeFailed
                            // is raised.
                            deviceInNormalModeUnderUpdate.EnterFwUpdateMode();

                            currentState = InternalState.DetectingDeviceInDfuMode;
                            ProgressChanged?.Invoke(ProgressStatus.DetectingDeviceInDfuMode);

                            deviceDetectionRetryCount = 0;
                            deviceDetectionTimer.Change(3000, Timeout.Infinite);
                        }
                        catch (Exception ex)
                        {
                            logger.LogDebug(ex, $"EnterFwUpdateMode exception: {ex.Message}");
                            deviceDetectionTimer.Dispose();
                            ProgressChanged?.Invoke(ProgressStatus.EnterDfuModeFailed);
                        }

                        // The normal-mode device object is disposed whether or not the switch
                        // succeeded. The DFU phase finds the device again by product ID alone.
                        deviceInNormalModeUnderUpdate.Dispose();
                        break;
                    }

                case InternalState.DetectingDeviceInDfuMode:
                    {
                        // Only the product ID is checked here, not the serial number, so any
                        // device of this vendor showing the DFU product ID counts as found.
                        var deviceInfoFound = deviceInfoService.GetAttachedUsbDevices(VendorId.Fenlario).Any(p => p.ProductId.Value == dfuModePid);

                        if (deviceInfoFound)
                        {
                            deviceDetectionTimer.Dispose();

                            // The timer is disposed before the write, so Completed or Failed is
                            // the last event and no further ticks follow.
                            if (ChangeSerialNumber())
                            {
                                ProgressChanged?.Invoke(ProgressStatus.Completed);
                            }
                            else
                            {
                                ProgressChanged?.Invoke(ProgressStatus.Failed);
                            }
                        }
                        else
                        {
                            if (++deviceDetectionRetryCount > MAX_DEVICE_DETECTION_RETRIES)
                            {
                                deviceDetectionTimer.Dispose();
                                ProgressChanged?.Invoke(ProgressStatus.DfuModeDeviceDetectionTimeout);
                                return;
                            }

                            deviceDetectionTimer.Change(3000, Timeout.Infinite);
                        }

                        break;
                    }
                default:
                    break;
            }
        }

        private void NormalModeDetectionTimerTick(object state)
        {
            AppendFirmwareVersionToSerialNumber(dfuModePid);
        }

        private bool ChangeSerialNumber()
        {
            logger.LogDebug($"Appending bytes to serial number {serialNumber}");

            try
            {
                var psKeyApi = new PsKeyApi();
                // Only ReturnCode.Success counts. Any other code, or an exception from the
                // PsKeyApi calls, returns false, which the caller reports as Failed.
                if (psKeyApi.UpdateSerialNumber(serialNumberAppendix) == ReturnCode.Success)
                {
                    logger.LogDebug("USB serial number updated");
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"PsKeyApi exception: {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// Refills both lists on each call. Known HID devices become normal-mode devices. USB
        /// devices of the same vendor whose product ID matches no normal-mode device's
        /// NormalModeProductId become update-mode devices. An exception stops the scan, is logged,
        /// and leaves the entries already added in the lists.
        /// </summary>
        private void GetAvailableDevices(List<IDevice> devicesInNormalMode, List<IRecoverableDevice> devicesInUpdateMode)
        {
            devicesInNormalMode.Clear();
            devicesInUpdateMode.Clear();

            try
            {
                var vendorIds = new[]
                {
                    VendorId.Fenlario,
                };

                foreach (var device in deviceInfoService.GetAttachedHidDevices(vendorIds))
                {
                    deviceFactory.IsKnownDevice(
                        device,
                        out var isKnownDevice,
                        out var isKnownDfuDevice);

                    if (isKnownDevice)
                    {
                        var fwuDevice = deviceFactory.CreateFwuDevice(device);
                        if (fwuDevice != null)
                        {
                            devicesInNormalMode.Add(fwuDevice);
                        }
                    }
                }

                foreach (var vid in vendorIds)
                {
                    var deviceInfos = deviceInfoService.GetAttachedUsbDevices(vid);

                    foreach (var deviceInfo in deviceInfos)
                    {
                        if (devicesInNormalMode.Any(x => x.NormalModeProductId == deviceInfo.ProductId))
                        {
                            continue;
                        }

                        var recoverableDevice = deviceFactory.CreateRecoverableDevice(deviceInfo);
                        if (recoverableDevice != null)
                        {
                            devicesInUpdateMode.Add(recoverableDevice);
                            continue;
                        }

                        // A USB device that the factory cannot make into a recoverable device is
                        // still added when its product ID is MotionOffice or MotionOfficeMs.
                        if ((deviceInfo.VendorId == VendorId.Fenlario) && (deviceInfo.ProductId == ProductId.MotionOffice || deviceInfo.ProductId == ProductId.MotionOfficeMs)) // add the Motion Office programatically
                        {
                            devicesInUpdateMode.Add(deviceFactory.CreateFenlarioMotionOffice());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"Failed to create device.\nException: {ex.Message}");
            }
        }
    }
}
