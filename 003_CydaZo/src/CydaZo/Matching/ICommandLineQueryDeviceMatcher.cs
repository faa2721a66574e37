using System.Collections.Generic;
using CydaZo.Devices.Matching;

namespace CydaZo.Matching
{
    /// <summary>
    /// Provides device matching by using device identification parameters specified by the user.
    /// </summary>
    public interface ICommandLineQueryDeviceMatcher
    {
        /// <summary>
        /// Gets the matching device.
        /// </summary>
        /// <returns> The <see cref="MatchingDevice"/>. </returns>
        MatchingDevice GetMatchingDevice();

        /// <summary>
        /// Gets all the matching devices
        /// </summary>
        /// <returns>A collection of all the devices that match the specified parameters.</returns>
        IEnumerable<MatchingDevice> GetAllMatchingDevices();
    }
}
