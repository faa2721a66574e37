/*
 * Supplies the available devices as a read-only list of MatchingDevice entries.
 */
using System.Collections.Generic;

namespace CydaZo.Devices.Matching
{
    public interface IMatchingDeviceRepository
    {
        IReadOnlyList<MatchingDevice> GetAvailableDevices();
    }
}
