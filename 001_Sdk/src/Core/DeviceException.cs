/*
 * Exception for device errors that only SDK code can construct. The message constructor tags it
 * DeviceError, while the inner-exception constructor leaves the error type to the base class.
 */
using System;
using System.Runtime.Serialization;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    [Serializable]
    public class DeviceException : FenlarioException
    {
        internal DeviceException(string message) : base(message, ErrorType.DeviceError)
        {
        }

        internal DeviceException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }

        internal DeviceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
