/*
 * Exception for unsupported features, constructible only inside the SDK. The message constructor
 * tags it FeatureNotSupported, the serialization constructor restores a stored instance, and the
 * inner-exception one leaves the error type to the base.
 */
using System;
using System.Runtime.Serialization;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    [Serializable]
    public class FeatureNotSupportedException : FenlarioException
    {
        internal FeatureNotSupportedException(string message) : base(message, ErrorType.FeatureNotSupported)
        {
        }

        internal FeatureNotSupportedException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }

        internal FeatureNotSupportedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
