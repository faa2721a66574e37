/*
 * Abstract base for the property exceptions, whose constructors only forward the message, error
 * type, inner exception or serialization data to FenlarioException.
 */
using System;
using System.Runtime.Serialization;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Properties
{
    [Serializable]
    public abstract class PropertyException : FenlarioException
    {
        protected PropertyException(string message) : base(message)
        {
        }

        protected PropertyException(string message, ErrorType errorType) : base(message, errorType)
        {
        }

        /// <summary>
        /// Deserialization constructor used when a [Serializable] subclass is restored from
        /// serialized data.
        /// </summary>
        protected PropertyException(SerializationInfo info, StreamingContext ctx) : base(info, ctx)
        {
        }

        protected PropertyException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
