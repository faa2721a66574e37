using System.Threading.Tasks;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.DeviceModeling
{
    /// <summary>
    /// Provides the device model parameters for a specific device.
    /// </summary>
    public interface IDeviceModelParametersProvider
    {
        /// <summary>
        /// Gets the device model parameters for a specific device taking the current device state into consideration.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The device model parameters.</returns>
        Task<IDeviceModelParameters> GetDeviceModelParameters(IDevice device);
    }
}
