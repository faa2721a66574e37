/*
 * Wraps the list of failing-precondition exit codes. Ok returns one with an empty list, which
 * callers read as no failures.
 */
using System;
using System.Collections.Generic;

namespace CydaZo.Preconditions
{
    public class PreconditionStatus
    {
        public PreconditionStatus(IReadOnlyList<ExitCode> failingPreconditions)
        {
            FailingPreconditions = failingPreconditions;
        }

        internal static PreconditionStatus Ok()
        {
            return new PreconditionStatus(Array.Empty<ExitCode>());
        }

        public IReadOnlyList<ExitCode> FailingPreconditions { get; }
    }
}
