/*
 * Nack exception for the IllegalParam subcommand. The wrapping constructor does not set
 * SubCommand, so it keeps its default value.
 */
using System;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO
{
    internal sealed class IllegalParamException : NackException
    {
        internal IllegalParamException(string? message = null)
            : base(NackSubcommand.IllegalParam, message)
        {
        }

        internal IllegalParamException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
