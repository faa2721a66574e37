/*
 * Runs a check of firmware update preconditions and prints the result to the console in the
 * requested output format. Invoke turns the sentinel protocol value into null, passes the
 * protocol, firmware file and firmware configuration to the checker, then wraps the returned
 * status in a view and formats it with the formatter chosen for the output format. Invoke returns
 * Success whenever it completes, whatever the check reports.
 */
using GNAudio.CommandLineParser;
using GNAudio.DeviceApis.FirmwareUpdate;
using CydaZo.Output;
using CydaZo.Preconditions;
using CydaZo.View.Preconditions;
using Microsoft.Extensions.Logging;

namespace CydaZo.Commands
{
    [CommandInfo("Check if preconditions for performing a firmware update are satisfied.")]
    public class CheckPreconditionsCommand : Command<ExitCode, CheckPreconditionsSettings>
    {
        private readonly ILogger                 logger;
        private readonly IPreconditionChecker    preconditionChecker;
        private readonly IPreconditionFormatterFactory formatterFactory;

        public CheckPreconditionsCommand(ILogger logger, IPreconditionChecker preconditionChecker,
            IPreconditionFormatterFactory formatterFactory)
        {
            this.logger              = logger;
            this.preconditionChecker = preconditionChecker;
            this.formatterFactory    = formatterFactory;
        }

        public override ExitCode Invoke(CheckPreconditionsSettings settings)
        {
            // The settings hold NoProtocolSpecified (the value cast from -1) when no protocol
            // option was given, so the checker receives null in that case rather than the cast
            // value.
            var protocol = settings.Protocol == CheckPreconditionsSettings.NoProtocolSpecified 
                ? (FirmwareUpdateProtocolId?)null 
                : settings.Protocol;

            var result = preconditionChecker.CheckFirmwareUpdatePreconditions(protocol, settings.FirmwareFile, settings.FirmwareConfiguration);

            PrintPreconditionStatus(result, settings.OutputFormat);

            return ExitCode.Success;
        }

        private void PrintPreconditionStatus(PreconditionStatus status, OutputFormat outputFormat)
        {
            // The formatter is looked up on each call, so the output format chosen on the command
            // line decides between the formatter implementations the factory knows.
            var formatter = formatterFactory.GetFormatter(outputFormat);
            var statusView = new PreconditionStatusView(status);

            System.Console.WriteLine(formatter.Format(statusView));
        }
    }
}
