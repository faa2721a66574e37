using System;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Maintenance
{
    /// <summary>
    /// Exception indicating the current device state prevents the action.
    /// </summary>
    [Serializable]
    public class DeviceStateException : FenlarioException
    {
        /// <summary>
        /// Internal, so only the SDK raises it. It is reported as an SdkUsageError.
        /// </summary>
        internal DeviceStateException(string message) : base(message, ErrorType.SdkUsageError)
        {
        }
    }
}
