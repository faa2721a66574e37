/*
 * GNP exception for a malformed payload. Its message puts a fixed invalid-payload sentence before
 * the given reason.
 */
using System;

namespace Fenlario.NET.Sdk.VELDAZO
{
    internal class InvalidPayloadException : GnpException
    {
        internal InvalidPayloadException(string reason) : base($"Invalid GNP payload. {reason}")
        {
        }

        internal InvalidPayloadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
