using System;

namespace GNAudio.DeviceApis.GnProtocol
{
    /// <summary>
    /// The device answered a GN protocol request with a NACK.
    /// </summary>
    public class GnpNackException : Exception
    {
        public GnpNackException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
