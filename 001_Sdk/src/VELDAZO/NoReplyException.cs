/*
 * GNP exception for a request that got no reply in time. Its message names the command and
 * subcommand as hex bytes and gives the timeout in milliseconds.
 */
using System;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.VELDAZO
{
    internal class NoReplyException : GnpException
    {
        private static string MakeMessage(GnpCommand cmd, GnpSubCommand subCmd, TimeSpan timeout)
        {
            // With byte casts and X2, command 10 and subcommand 1 render as 0x0A-0x01.
            return $"No GNP reply to request 0x{(byte)cmd:X2}-0x{(byte)subCmd:X2} received within {timeout.TotalMilliseconds} ms.";
        }

        internal NoReplyException(GnpCommand command, GnpSubCommand subCommand, TimeSpan timeout)
            : base(MakeMessage(command, subCommand, timeout))
        {
            
        }
        protected NoReplyException(string message, Exception innerException) : base(message, innerException)
        {
            
        }
    }
}
