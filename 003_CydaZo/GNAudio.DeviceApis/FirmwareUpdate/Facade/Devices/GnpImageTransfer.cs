/*
 * Carries one firmware image to a device and proves the device took it. A USB device is switched
 * into update mode, found again by its update-mode product id and serial, sent the image, and then
 * found again in normal mode; a recovery device skips the switch; a headset gets the image through
 * its dongle. Each path ends in WaitForVersion, which polls until the device reports the version
 * in the image header, and every wait blocks the calling thread.
 */
using System;
using System.Linq;
using System.Threading;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.DeviceModeling;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.DeviceApis.GnProtocol;
using GNAudio.DeviceApis.GnProtocol.UsbHid;
using GNAudio.DeviceApis.UsbDeviceInformation;
using GNAudio.DeviceApis.UsbDeviceScanning;
using SdkDevice = Fenlario.NET.Sdk.Core.Types.IDevice;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    /// <summary>
    /// Sends a firmware image in GNP writes and follows the device until it runs the firmware the image carries.
    /// </summary>
    internal class GnpImageTransfer
    {
        /// <summary>
        /// Bytes per ImageData write; the last chunk holds the rest, so a 100-byte image goes as
        /// 48, 48 and 4.
        /// </summary>
        private const int ChunkSize = 48;
        private static readonly TimeSpan ReEnumerationTimeout = TimeSpan.FromSeconds(20);

        private readonly byte[] image;
        private readonly FirmwareVersion version;
        private readonly IProgressMonitor progressMonitor;

        public GnpImageTransfer(byte[] image, IProgressMonitor progressMonitor)
        {
            this.image = image;
            // This is the target of every version check; an image without a 'GNFW <pid> <version>'
            // first line gives FirmwareVersion.Unknown.
            this.version = FirmwareFile.ImageVersion(image);
            this.progressMonitor = progressMonitor;
        }

        /// <summary>
        /// Switches the device into firmware-update mode, sends the image, and waits for it back in normal mode.
        /// </summary>
        public void UpdateUsbDevice(FenlarioDeviceSession session, UsbHidGnpDevice device)
        {
            // Read before the switch, since the serial is what ties the device to its update-mode
            // and normal-mode instances.
            var serial = device.SdkDevice.SerialNumber;
            try
            {
                device.EnterFwUpdateMode();
            }
            catch (GnpNackException e)
            {
                throw new FailedToStartUpdateException($"The device refused firmware-update mode: {e.Message}");
            }

            var dfuPid = device.FirmwareUpdateModeProductId.Value;
            // The update-mode device is sought only after the normal-mode one disconnects; if it
            // stays connected past the timeout, the null result fails the start.
            var dfuDevice = WaitUntilGone(device.SdkDevice)
                ? session.WaitForDevice(d => d.ProductId == dfuPid && d.SerialNumber == serial, ReEnumerationTimeout)
                : null;
            if (dfuDevice == null)
            {
                throw new FailedToStartUpdateException("The device did not attach in firmware-update mode");
            }

            this.Send(dfuDevice.GetGnpChannel(), (Address)dfuDevice.GetGnpChannel().PrimaryAddress);
            this.VerifyBack(session, dfuDevice, d => d.ProductId == device.NormalModeProductId.Value && d.SerialNumber == serial);
        }

        /// <summary>
        /// Sends the image to a device already in firmware-update mode and waits for it back in normal mode.
        /// </summary>
        public void UpdateRecoverableDevice(GnpRecoverableDevice device)
        {
            var dfuDevice = device.Session.WaitForDevice(device.IsDevice, ReEnumerationTimeout)
                ?? throw new FailedToStartUpdateException($"{device.Name} is not attached in firmware-update mode");

            this.Send(dfuDevice.GetGnpChannel(), (Address)dfuDevice.GetGnpChannel().PrimaryAddress);
            // With a version reader, success is judged by the reported version instead of by
            // re-finding the device; WaitUntilGone's result is not checked, so polling starts
            // after at most one timeout.
            if (device.InstalledVersion != null)
            {
                WaitUntilGone(dfuDevice);
                this.WaitForVersion(device.InstalledVersion);
                return;
            }

            var serial = dfuDevice.SerialNumber;
            this.VerifyBack(device.Session, dfuDevice, d => d.ProductId == device.NormalModeProductId.Value && d.SerialNumber == serial);
        }

        /// <summary>
        /// Sends the image through the dongle to its headset and waits until the headset runs the new firmware.
        /// </summary>
        public void UpdateOverTheAir(UsbHidGnpDevice dongle)
        {
            // There is no mode switch and no re-enumeration: the dongle stays attached and is
            // asked for the headset's version at the same address.
            this.Send(dongle.Channel, Address.HS1);
            this.WaitForVersion(() => dongle.GetFirmwareVersion((int)Address.HS1));
        }

        private void Send(IGnpChannel channel, Address address)
        {
            try
            {
                // ImageStart announces the total length before any data; ImageEnd closes the
                // transfer after the last chunk.
                channel.Set(FirmwareUpdateCommands.ImageStart, this.image.Length, address);
                var reported = -1;
                for (var offset = 0; offset < this.image.Length; offset += ChunkSize)
                {
                    channel.Set(FirmwareUpdateCommands.ImageData, this.image.Skip(offset).Take(ChunkSize).ToArray(), address);
                    // Counts the chunk just sent and reports only when the tens digit changes and
                    // the value is under 100: a 480-byte image gives 10, 20 ... 90, and the final
                    // 100 is skipped. As -1/10 is 0 in C#, a first value under 10 is skipped too.
                    var percentage = (offset + ChunkSize) * 100 / this.image.Length;
                    if (percentage / 10 != reported / 10 && percentage < 100)
                    {
                        reported = percentage;
                        this.progressMonitor.ProgressChanged(percentage, ProgressState.UpdateInProgress);
                    }
                }

                channel.Set(FirmwareUpdateCommands.ImageEnd, true, address);
            }
            catch (Exception e) when (e is GnpNackException or GnpException or Fenlario.NET.Sdk.ToolsAndHelpers.FenlarioException)
            {
                // Only GNP NACKs, GNP errors and SDK errors become FirmwareUpdateFailedException;
                // other exceptions pass through unchanged.
                throw new FirmwareUpdateFailedException($"The device did not take the firmware image: {e.Message}");
            }
        }

        private void VerifyBack(FenlarioDeviceSession session, SdkDevice dfuDevice, Func<SdkDevice, bool> isDevice)
        {
            // As at the start, the update-mode device must leave before the normal-mode one is
            // sought.
            var back = WaitUntilGone(dfuDevice) ? session.WaitForDevice(isDevice, ReEnumerationTimeout) : null;
            if (back == null)
            {
                throw new FirmwareUpdateFailedException("The device did not come back in normal mode");
            }

            this.WaitForVersion(() => FirmwareVersion.From(back.GetGnpChannel().Get(DeviceModelingCommands.FirmwareVersion, (Address)back.GetGnpChannel().PrimaryAddress)));
        }

        private void WaitForVersion(Func<FirmwareVersion> installedVersion)
        {
            var deadline = DateTime.UtcNow + ReEnumerationTimeout;
            FirmwareVersion installed = null;
            while (DateTime.UtcNow < deadline)
            {
                try
                {
                    installed = installedVersion();
                    if (installed == this.version)
                    {
                        return;
                    }
                }
                catch (Exception e) when (e is GnpNackException or GnpException or Fenlario.NET.Sdk.ToolsAndHelpers.FenlarioException)
                {
                    // The device is still restarting.
                }

                // Pause between polls; after the deadline, the error message names the last
                // version read, or 'unknown' if every read failed.
                Thread.Sleep(200);
            }

            throw new FirmwareUpdateFailedException($"The device runs firmware {installed?.ToString() ?? "unknown"}, not {this.version}");
        }

        /// <summary>
        /// Polls IsConnected every 100 ms; returns true once the device is gone, and false if it is
        /// still connected at the deadline.
        /// </summary>
        private static bool WaitUntilGone(SdkDevice device)
        {
            var deadline = DateTime.UtcNow + ReEnumerationTimeout;
            while (device.IsConnected && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(100);
            }

            return !device.IsConnected;
        }
    }
}
