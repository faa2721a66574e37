using GNAudio.DeviceApis.FirmwareUpdate.Facade.Matching;

namespace CydaZo.Matching
{
    /// <summary>
    /// Provides a device query based on device id parameters passed on the command line.
    /// </summary>
    public interface IDeviceQueryProvider
    {
        /// <summary>Gets the device query.</summary>
        /// <returns>A device query which can be used to sort and match USB devices with firmware files.</returns>
        DeviceQuery GetDeviceQuery();
    }
}
