/*
 * Retry policy that retries only after a NoReplyException or after a NACK whose subcommand is in
 * FlakeyNacks. Any other error ends the retries at once.
 */
using System;
using System.Collections.Generic;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.Properties.Gnp
{
    internal class FlakeyRetryStrategy : RetryStrategy
    {
        /// <summary>
        /// ShouldRetryAfter checks this set, so adding a subcommand here makes those NACKs
        /// retryable.
        /// </summary>
        internal static readonly IReadOnlyCollection<NackSubcommand> FlakeyNacks = new HashSet<NackSubcommand> { NackSubcommand.TransmitFailed, (NackSubcommand)245 };

        public FlakeyRetryStrategy(int maxRetryAttempts, TimeSpan initialTimeout) : base(maxRetryAttempts,
            initialTimeout)
        {
        }

        protected override bool ShouldRetryAfter(Exception ex) =>
            ex is NoReplyException ||
            ex is NackException nack && FlakeyNacks.Contains(nack.SubCommand);
    }
}
