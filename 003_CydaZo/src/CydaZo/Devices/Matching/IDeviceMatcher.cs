/*
 * Resolves a DeviceQuery to one MatchingDevice, or to every device that satisfies it.
 */
using System.Collections.Generic;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Matching;

namespace CydaZo.Devices.Matching
{
    public interface IDeviceMatcher
    {
        MatchingDevice GetMatchingDevice(DeviceQuery query);

        IEnumerable<MatchingDevice> GetAllMatchingDevices(DeviceQuery query);
    }
}
