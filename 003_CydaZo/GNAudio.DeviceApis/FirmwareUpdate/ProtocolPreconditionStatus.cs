using System.Collections.Generic;
using System.Linq;

namespace GNAudio.DeviceApis.FirmwareUpdate
{
    /// <summary>
    /// The firmware update preconditions a device misses for a protocol; none when the update may start.
    /// </summary>
    public class ProtocolPreconditionStatus
    {
        public ProtocolPreconditionStatus(IEnumerable<PreconditionStatusCode> missingPreconditions)
        {
            this.MissingPreconditions = missingPreconditions.ToArray();
        }

        public IEnumerable<PreconditionStatusCode> MissingPreconditions { get; }

        public static ProtocolPreconditionStatus Ok()
        {
            return new ProtocolPreconditionStatus(Enumerable.Empty<PreconditionStatusCode>());
        }
    }
}
