using CydaZo.Configuration;

namespace CydaZo.Commands
{
    /// <summary>
    /// Contains the parameters for identifying a specific device
    /// </summary>
    public interface IDeviceMatchConfiguration
    {
        /// <summary>
        /// Settings types implement this to carry the values that single out one device.
        /// </summary>
        DeviceIdentificationSettings DeviceIdentificationSettings { get; }
    }
}
