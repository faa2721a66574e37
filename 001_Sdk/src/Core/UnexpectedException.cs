/*
 * Exception for states the SDK does not expect. Only the message-only constructor tags it with
 * ErrorType.UnexpectedError. The serialization constructor rebuilds it from serialized data, and
 * the inner-exception constructor passes no ErrorType to the base.
 */
using System;
using System.Runtime.Serialization;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    [Serializable]
    public class UnexpectedException : FenlarioException
    {
        internal UnexpectedException(string message)
            : base(message, ErrorType.UnexpectedError)
        {
        }

        internal UnexpectedException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }

        internal UnexpectedException(string message, Exception innerException) :
            base(message, innerException)
        {
        }
    }
}
