/*
 * Adapts the general device matcher to the command line. Both methods get a fresh query from the
 * query provider on each call and pass it to the matcher, returning either every match or the
 * single match.
 */
using CydaZo.Devices.Matching;

namespace CydaZo.Matching
{
    internal class CommandLineQueryDeviceMatcher : ICommandLineQueryDeviceMatcher
    {
        private readonly IDeviceMatcher deviceMatcher;
        private readonly IDeviceQueryProvider deviceQueryProvider;

        public CommandLineQueryDeviceMatcher(IDeviceMatcher deviceMatcher, IDeviceQueryProvider deviceQueryProvider)
        {
            this.deviceMatcher = deviceMatcher;
            this.deviceQueryProvider = deviceQueryProvider;
        }

        public System.Collections.Generic.IEnumerable<MatchingDevice> GetAllMatchingDevices()
        {
            return deviceMatcher.GetAllMatchingDevices(deviceQueryProvider.GetDeviceQuery());
        }

        public MatchingDevice GetMatchingDevice()
        {
            return deviceMatcher.GetMatchingDevice(deviceQueryProvider.GetDeviceQuery());
        }
    }
}
