/*
 * Exception for incorrect use of the SDK, constructible only inside the SDK. The message
 * constructor tags it SdkUsageError; the others restore a serialized instance or wrap an inner
 * exception.
 */
using System;
using System.Runtime.Serialization;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    [Serializable]
    public class SdkUsageException : FenlarioException
    {
        internal SdkUsageException(string message) : base(message, ErrorType.SdkUsageError)
        {
        }

        internal SdkUsageException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }

        internal SdkUsageException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
