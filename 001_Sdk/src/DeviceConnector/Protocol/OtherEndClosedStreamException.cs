using System;

namespace Fenlario.NET.Sdk.DeviceConnector.Protocol
{
    /// <summary>
    /// Raised when the other end of a protocol port has closed the stream it writes to.
    /// </summary>
    public class OtherEndClosedStreamException : Exception
    {
        internal OtherEndClosedStreamException()
            : base("The other end closed the stream.")
        {
        }
    }
}
