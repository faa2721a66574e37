using System;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.VELDAZO
{
    internal class NackException : GnpException
    {
        /// <summary>
        /// Nack subcommand indicating fault in request.
        /// </summary>
        public NackSubcommand SubCommand { get; }

        /// <summary>
        /// The message defaults to one naming the subcommand, e.g. Got Nack response. Reason:
        /// BadState.
        /// </summary>
        protected NackException(NackSubcommand nackSubCommand, string? message = null) 
            : base(message ?? $"Got Nack response. Reason: {nackSubCommand}.")
        {
            SubCommand = nackSubCommand;
        }
        /// <summary>
        /// SubCommand stays at its enum default here.
        /// </summary>
        protected NackException(string message, Exception innerException) : base(message, innerException)
        {
            
        }

        /// <summary>
        /// Create exception instance of derived type based on the nack received such
        ///  that caller may catch specific exceptions of interest.
        /// </summary>
        public static NackException Create(NackSubcommand nack, string? message = null)
        {
            // Both unknown-command cases map to UnsupportedRequestException. Other values keep
            // their subcommand, so filters such as AccessDenied still match.
            return nack switch
            {
                NackSubcommand.BadState => new BadStateException(message),
                NackSubcommand.IllegalParam => new IllegalParamException(message),
                NackSubcommand.UnknownCmd => new UnsupportedRequestException(nack, message),
                NackSubcommand.UnknownSubCmd => new UnsupportedRequestException(nack, message),
                _ => new NackException(nack, message)
            };
        }
    }
}
