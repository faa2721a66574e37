/*
 * Entry point that allows one running instance through a named mutex. It registers the
 * firmware-update command as default alongside the list, status, info and precondition commands,
 * then runs the parsed command to get an exit code. Parser errors and other exceptions are turned
 * into exit codes with a message on standard error. Every return path goes through Exit, which
 * releases the mutex before converting the code to an int. For the firmware-update command,
 * failures are also signalled through the console progress monitor.
 */
using System;
using System.Threading;
using CydaZo.Commands;
using GNAudio.CommandLineParser;
using GNAudio.CommandLineParser.Help;

namespace CydaZo
{
    public class Program
    {
        /// <summary>
        /// Kept for the whole run so another process finds the name taken; static so Cleanup can
        /// reach it from any exit path.
        /// </summary>
        private static Mutex appMutex;

        public static int Main(string[] args)
        {

            // Created before the try so the catch blocks can ask which command type it created
            // last.
            var factory = new CommandFactory();
            try
            {
                bool createdNew;
                // Passing true requests initial ownership. createdNew is false when a mutex with
                // this name already exists, which is treated as another instance running.
                appMutex = new Mutex(true, "CydaZoMutex", out createdNew);
                if (!createdNew)
                {
                    Console.Error.WriteLine("An instance of the application is already running");
                    ConsoleProgressMonitor.Failed();
                    return Exit(ExitCode.AlreadyRunning);
                }

                var info = new HelpInfo("CydaZo")
                {
                    Examples =
                    {
                        new Example(
                            "-p 1113 -f Fenlario_Engage_75_1.8.4.zip -alltargets -region 7 -tuneregion 1 -l",
                            "firmware update with language pack / region selection"),
                        new Example(
                            "-p 245D -f Fenlario_Link_370-v1.18.0-vector.zip -l",
                            "firmware update without language / region selection"),
                        new Example(
                            "-p 245D -f Fenlario_Link_370-v1.16.0-vector.zip -d -l", 
                            "firmware update with downgrade option"),
                        new Example(
                            "-p 245D -f Fenlario_Evolve_75-v2.0.0-default-vector.zip -x DeviceInfo.xml -l",
                            "firmware update with injected DeviceInfo.xml"),
                        new Example(
                            "-p 093B -f Fenlario_SUPREME_4-29.zip -lang 0409 -l",
                            "firmware update with language selection"),
                        new Example(
                            "-dfupid 0976 -f Fenlario_Link_370-v1.18.0-vector.zip -nosnupdate -l",  
                            "firmware update with DFU PID option and no serial number update"),
                        new Example(
                            "-p 2467 -f Fenlario_Evolve_75-v2.0.0-default-vector.zip -esn 123456789ABC -l",  
                            "firmware update with device selection based on serial number"),
                        new Example(
                            "-p 2465 -f Fenlario_Evolve_75-v2.0.0-default-vector.zip -esn 123456789ABC -l",
                            "OTA firmware update via dongle. Provide PID and serial number of the headset"),
                        new Example(
                            "-instanceid \"USB\\VID_0B0E&PID_4001\\00003D733C6F0F\" -f Fenlario_Engage_50_2.4.0.zip -l -logname Fenlario_Engage_50_2.4.0_log.txt",  
                            "firmware update with device selection based on USB device instance id")
                    },
                    Footer = ""
                };
                // Invoke parses the arguments, runs one registered command and returns its
                // ExitCode; argument problems surface as the parser exceptions caught below.
                var run = new CommandLine<ExitCode>(factory)
                    .AddDefaultCommand<FirmwareUpdateCommand>()
                    .AddCommand<ListAttachedDevicesCommand>()
                    .AddCommand<ListDevicesCommand>()
                    .AddCommand<MatchDevicesCommand>()
                    .AddCommand<FirmwareStatusCheckCommand>()
                    .AddCommand<FirmwareVersionCommand>()
                    .AddCommand<DeviceInfoCommand>()
                    .AddCommand<SaveFirmwareUpdateInfoCommand>()
                    .AddCommand<ClearDeviceFirmwareUpdateInfoCommand>()
                    .AddCommand<CheckPreconditionsCommand>()
                    .AddVersionCommand()
                    .AddHelpCommand(info);

                return Exit(run.Invoke(args));
            }
            catch (MissingParameterException ex)
            {
                return ExitWithInvalidInput(ExitCode.MissingArguments, "One or more required arguments are missing: " + ex.Message, factory);
            }
            catch (InvalidArgumentException ex)
            {
                // The message names both the offending value and the switch it was given to.
                return ExitWithInvalidInput(ExitCode.InvalidArguments, "Invalid argument '" + ex.ArgumentValue + "' to the parameter -" + ex.UsedSwitch + ": " + ex.Message, factory);
            }
            catch (UnknownArgumentException ex)
            {
                return ExitWithInvalidInput(ExitCode.InvalidArguments, "The following arguments could not understood: " + string.Join(", ", ex.UnknownArguments), factory);
            }
            catch (Exception ex)
            {
                return ExitWithException(ex, factory);
            }
        }

        private static int ExitWithInvalidInput(ExitCode exitCode, string errorMessage, CommandFactory commandFactory)
        {
            Console.Error.WriteLine(errorMessage);
            Console.WriteLine("Run the updater with the -h switch to show information about command line parameters.");
            // Only the firmware update reports failure through the progress monitor; other
            // commands keep plain error output.
            if (commandFactory.LastCommandType == typeof(FirmwareUpdateCommand))
            {
                ConsoleProgressMonitor.Failed();
            }
            return Exit(exitCode);
        }

        private static int ExitWithException(Exception ex, CommandFactory commandFactory)
        {
            Console.Error.WriteLine($"{ex}");
            // The exit code comes from the exception mapping. The extra generic message below is
            // printed only for UnknownError, and only when the command was not the firmware
            // update.
            var exitCode = ExitCodeExceptionMapping.GetExitCode(ex);

            if (commandFactory.LastCommandType == typeof(FirmwareUpdateCommand))
            {
                ConsoleProgressMonitor.Failed();
            }
            else if (exitCode == ExitCode.UnknownError)
            {
                Console.Error.WriteLine("An unknown error occurred");
            }
            return Exit(exitCode);
        }
        private static void Cleanup()
        {
            try
            {
                // The catch covers the case where this process never gained ownership, as on the
                // already-running path, where ReleaseMutex throws.
                appMutex?.ReleaseMutex();
                appMutex?.Dispose();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Releases the mutex, then converts the ExitCode to its underlying integer for the process
        /// exit status.
        /// </summary>
        public static int Exit(ExitCode exitCode)
        {
            Cleanup();
            return (int)exitCode;
        }
    }
}
