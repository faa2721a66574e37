/*
 * Nack exception for the BadState subcommand. The wrapping constructor does not set SubCommand, so
 * it keeps its default value.
 */
using System;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO
{
    internal sealed class BadStateException : NackException
    {
        internal BadStateException(string? message = null)
            : base(NackSubcommand.BadState, message)
        {
        }
        internal BadStateException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
