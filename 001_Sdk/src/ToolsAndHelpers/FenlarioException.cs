using System;
using System.Runtime.Serialization;

namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// Base of the exceptions the SDK throws.
    /// </summary>
    [Serializable]
    public class FenlarioException : Exception
    {
        /// <summary>
        /// Gets the kind of error.
        /// </summary>
        public ErrorType Type { get; }

        /// <summary>
        /// Creates an exception of type <see cref="ErrorType.UnexpectedError"/>.
        /// </summary>
        protected FenlarioException(string message) : this(message, ErrorType.UnexpectedError)
        {
        }

        protected FenlarioException(string message, ErrorType type) : base(message)
        {
            this.Type = type;
        }

        /// <summary>
        /// Creates an exception of type <see cref="ErrorType.UnexpectedError"/>.
        /// </summary>
        protected FenlarioException(string message, Exception innerException)
            : this(message, innerException, ErrorType.UnexpectedError)
        {
        }

        protected FenlarioException(string message, Exception innerException, ErrorType type) : base(message, innerException)
        {
            this.Type = type;
        }

        protected FenlarioException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }
}
