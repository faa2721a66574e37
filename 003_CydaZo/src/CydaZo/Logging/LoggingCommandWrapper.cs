/*
 * Wraps a command so that each invocation logs the command's type name, its space-joined
 * arguments, the tool version and the OS name and version before it runs, and logs the resulting
 * exit code afterwards.
 */
using System;
using GNAudio.CommandLineParser;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using Microsoft.Extensions.Logging;
using Microsoft.VisualBasic.Devices;

namespace CydaZo.Logging
{
    public class LoggingCommandWrapper<TSettings> : Command<ExitCode, TSettings>
        where TSettings : class, new()
    {
        private readonly ILogger logger;
        private readonly Command<ExitCode, TSettings> command;

        public LoggingCommandWrapper(ILogger logger, Command<ExitCode, TSettings> command)
        {
            this.logger = logger;
            this.command = command;
        }

        public override ExitCode Invoke(TSettings parameters, string[] args)
        {
            try
            {
                this.logger.LogDebug($"Invoking command {command.GetType().Name}");

                // ComputerInfo comes from Microsoft.VisualBasic.Devices and supplies the OS name
                // and version logged below.
                var computerInfo = new ComputerInfo();
                var arguments = string.Join(" ", args);
                this.logger.LogDebug($"Command line arguments: {arguments}");
                this.logger.LogDebug($"Version: {FirmwareUpdaterInfo.Version}");
                this.logger.LogDebug($"OS: {computerInfo.OSFullName} (v. {computerInfo.OSVersion})");

                var response = this.command.Invoke(parameters, args);
                this.logger.LogDebug($"Exit code: {(int)response} ({response})");
                return response;
            }
            catch (Exception ex)
            {
                // A failure is mapped to an exit code only for logging, and the original exception
                // is rethrown unchanged. Only UnknownError also gets an error entry that includes
                // the exception.
                var exitCode = ExitCodeExceptionMapping.GetExitCode(ex);
                if (exitCode == ExitCode.UnknownError)
                {
                    this.logger.LogError(ex, "Update failed with an unknown error");
                }

                this.logger.LogDebug($"Exit code: {(int)exitCode} ({exitCode})");
                throw;
            }
        }
    }
}
