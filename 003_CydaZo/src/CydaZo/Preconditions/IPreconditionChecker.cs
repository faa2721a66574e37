using GNAudio.DeviceApis.FirmwareUpdate;
using CydaZo.Configuration;

namespace CydaZo.Preconditions
{
    /// <summary>
    /// The protocol id is nullable, so preconditions can be checked before any firmware update
    /// protocol has been chosen.
    /// </summary>
    public interface IPreconditionChecker
    {
        /// <summary>
        /// Checks whether the firmware update preconditions are satisfied.
        /// </summary>
        /// <param name="protocolId">The firmware update protocol Id.</param>
        /// <param name="zipFilename">The full path to the firmware zip file.</param>
        /// <param name="configuration">The firmware configuration.</param>
        /// <returns>The <see cref="PreconditionStatus"/>.</returns>
        PreconditionStatus CheckFirmwareUpdatePreconditions(FirmwareUpdateProtocolId? protocolId, string zipFilename, FirmwareConfiguration configuration);
    }
}
