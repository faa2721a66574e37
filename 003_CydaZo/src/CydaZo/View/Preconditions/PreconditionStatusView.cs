/*
 * Exposes a precondition status to the formatters as an ExitCodes property, reading through to the
 * wrapped status each time it is asked.
 */
using System.Collections.Generic;
using CydaZo.Preconditions;

namespace CydaZo.View.Preconditions
{
    public class PreconditionStatusView
    {
        private readonly PreconditionStatus status;

        public PreconditionStatusView(PreconditionStatus status)
        {
            this.status = status;
        }

        public IReadOnlyList<ExitCode> ExitCodes => status.FailingPreconditions;
    }
}
