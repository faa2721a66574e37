/*
 * Exception for initialization errors, constructible only inside the SDK. The message constructor
 * tags it InitError; the other two restore a serialized instance or wrap an inner exception.
 */
using System;
using System.Runtime.Serialization;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    [Serializable]
    public class InitException : FenlarioException
    {
        internal InitException(string message) : base(message, ErrorType.InitError)
        {
        }

        internal InitException(SerializationInfo serializationsInfo, StreamingContext streamingContext) : base(serializationsInfo, streamingContext)
        {
        }

        internal InitException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
