// Stand-in for the exception of the same name that Altia's PanaCast SDK throws.
using System;

namespace PanaCastAPI
{
    /// <summary>
    /// The camera is busy and cannot take a firmware image now.
    /// </summary>
    public class DeviceBusyManagedException : Exception
    {
        public DeviceBusyManagedException(string message)
            : base(message)
        {
        }
    }
}
