/*
 * Exception for a disconnected device, tagged DeviceError; the parameterless constructor supplies
 * a default message.
 */
using System;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    [Serializable]
    public class DeviceDisconnectedException : FenlarioException
    {
        public DeviceDisconnectedException() : this("The device has been disconnected.")
        {
        }

        public DeviceDisconnectedException(string message) : base(message, ErrorType.DeviceError)
        {
        }
    }
}
