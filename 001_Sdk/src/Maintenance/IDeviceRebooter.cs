using System.Threading.Tasks;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Maintenance
{
    /// <summary>
    /// Reboots Fenlario devices.
    /// </summary>
    public interface IDeviceRebooter
    {
        /// <summary>
        /// Reboots the device.
        /// </summary>
        /// <param name="device">The device to reboot.</param>
        Task Reboot(IDevice device);
    }
}
