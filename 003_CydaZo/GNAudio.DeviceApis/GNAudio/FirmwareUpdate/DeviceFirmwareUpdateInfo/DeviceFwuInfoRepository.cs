/*
 * Holds a fixed snapshot of the parsed devices and enumerates them in the order the parser
 * produced.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    internal class DeviceFwuInfoRepository : IDeviceFwuInfoRepository
    {
        private readonly Device[] devices;

        public DeviceFwuInfoRepository(IEnumerable<Device> devices)
        {
            // ToArray builds a new array once, so a lazy source is evaluated only here and later
            // changes to the source list do not show.
            this.devices = devices.ToArray();
        }

        public IEnumerator<Device> GetEnumerator() => ((IEnumerable<Device>)this.devices).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
