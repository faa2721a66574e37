using System;

namespace Fenlario.NET.Sdk.DeviceConnector.Protocol
{
    /// <summary>
    /// Raised when a line read from the other end of a protocol port carries no message tag.
    /// </summary>
    public class MissingMessageTagException : Exception
    {
        internal MissingMessageTagException(string jsonString, Exception innerException = null)
            : base("The message carries no message tag: " + jsonString, innerException)
        {
            this.JsonString = jsonString;
        }

        /// <summary>
        /// The line as it was read.
        /// </summary>
        public string JsonString { get; }
    }
}
