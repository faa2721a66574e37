using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;

namespace CydaZo.Devices
{
    /// <summary>
    /// Provides wrapper methods for fwu implementation.
    /// </summary>
    public interface IFirmwareUpdaterFactoryWrapper
    {
        /// <summary>
        /// Gets the corresponding <see cref="IFirmwareUpdater"/>.
        /// </summary>
        /// <param name="device"> The device.</param>
        /// <param name="firmwareFile"> The <see cref="string"/> of the firmware file.</param>
        /// <param name="protocolId"> The <see cref="FirmwareUpdateProtocolId"/> of the firmware update protocol.</param>
        /// <returns>
        /// An instance of <see cref="IFirmwareUpdater"/> that matches the specified <paramref name="device"/>, if there exists one.
        ///  <c>null</c> otherwise.
        ///  </returns>
        IFirmwareUpdater GetFirmwareUpdater(IUpdateableDevice device, string firmwareFile, FirmwareUpdateProtocolId protocolId);

        /// <summary>
        /// Gets the corresponding <see cref="IFirmwareUpdater"/>.
        /// </summary>
        /// <param name="device"> The device.</param>
        /// <param name="firmwareFile"> The <see cref="string"/> of the firmware file.</param>
        /// <returns>
        /// An instance of <see cref="IFirmwareUpdater"/> that matches the specified <paramref name="device"/>, if there exists one.
        ///  <c>null</c> otherwise.
        ///  </returns>
        /// <remarks>The FW update protocol will be deduced by analyzing the device using a provided request.</remarks>
        IFirmwareUpdater GetFirmwareUpdater(IUpdateableDevice device, string firmwareFile);
    }
}
