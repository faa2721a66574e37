using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation
{
    /// <summary>
    /// The device does not satisfy the preconditions of a firmware update.
    /// </summary>
    public class PreconditionsNotSatisfiedException : Exception
    {
    }
}
