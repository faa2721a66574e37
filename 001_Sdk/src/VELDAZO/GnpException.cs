using System;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO
{
    /// <summary>
    /// Notification sent to receiver indicating status of a message, such as rejection or lack of support.
    /// </summary>
    internal abstract class GnpException : DeviceException
    {
        /// <summary>
        /// Shared base for GNP failures, so callers can catch them all in one handler after more
        /// specific ones.
        /// </summary>
        protected GnpException(string message) : base(message)
        {
            
        }
        protected GnpException(string message, Exception innerException) : base(message, innerException)
        {
            
        }
    }
}
