// Stand-in for the exception of the same name that Altia's PanaCast SDK throws.
using System;

namespace PanaCastAPI
{
    /// <summary>
    /// No camera with the given serial number is attached.
    /// </summary>
    public class DeviceNotFoundManagedException : Exception
    {
        public DeviceNotFoundManagedException(string message)
            : base(message)
        {
        }
    }
}
