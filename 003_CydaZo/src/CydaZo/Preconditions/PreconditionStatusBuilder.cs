/*
 * Accumulates exit codes in the order they are added. Codes come in directly, from optional checks
 * that return null on a pass, or from protocol statuses whose codes are translated. Build then
 * hands the list to a PreconditionStatus.
 */
using System;
using System.Collections.Generic;
using GNAudio.DeviceApis.FirmwareUpdate;

namespace CydaZo.Preconditions
{
    public class PreconditionStatusBuilder
    {
        private readonly List<ExitCode> missingPreconditions = new List<ExitCode>();

        public void Add(ExitCode exitCode)
        {
            this.missingPreconditions.Add(exitCode);
        }

        public void Add(Func<ExitCode?> check)
        {
            // The check runs immediately; a null result means it passed and nothing is recorded.
            var result = check();
            if (result != null)
            {
                Add(result.Value);
            }
        }

        public void Add(ProtocolPreconditionStatus protocolStatus)
        {
            foreach (var precondition in protocolStatus.MissingPreconditions)
            {
                var exitCode = GetExitCode(precondition);
                Add(exitCode);
            }
        }

        private ExitCode GetExitCode(PreconditionStatusCode precondition)
        {
            // Four protocol status codes have dedicated exit codes; any other value falls back to
            // PreconditionsNotSatisfied.
            switch (precondition)
            {
                case PreconditionStatusCode.BatteryTooLowForUpdate:
                    return ExitCode.BatteryLevelTooLowForOtaUpdate;
                case PreconditionStatusCode.ChargingCaseBatteryTooLow:
                    return ExitCode.ChargingCaseBatteryLevelTooLow;
                case PreconditionStatusCode.FirmwareUpdateIsNotSupported:
                    return ExitCode.FirmwareUpdateNotSupportedOnArmProcessor;
                    case PreconditionStatusCode.HeadsetNotDocked: return ExitCode.HeadsetNotDocked;
                default:
                    return ExitCode.PreconditionsNotSatisfied;
            }
        }

        public PreconditionStatus Build()
        {
            // Passes the builder's own list rather than a copy, so an Add after Build also shows
            // up in the returned status.
            return new PreconditionStatus(this.missingPreconditions);
        }
    }
}
