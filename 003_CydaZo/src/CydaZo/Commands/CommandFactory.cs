/*
 * Builds a new dependency injection container for each command request and returns the command
 * resolved from it. Create registers the application's services, the concrete command under its
 * base type, logging chosen from the settings, and the parsed settings object under the command's
 * settings type. It then resolves a LoggingCommandWrapper closed over the settings type and
 * returns it as the command. The provider is passed to RegisterDisposable before resolution, and a
 * resolution failure is logged and rethrown.
 */
using System;
using GNAudio.CommandLineParser;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;
using CydaZo.Configuration;
using CydaZo.Commands;
using CydaZo.Devices;
using CydaZo.Devices.Matching;
using CydaZo.FirmwareUpdate;
using CydaZo.Logging;
using CydaZo.Matching;
using CydaZo.Output;
using CydaZo.Preconditions;
using CydaZo.View.Preconditions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Constraints;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo;
using GNAudio.DeviceApis.GnProtocol.UsbHid;
using GNAudio.DeviceApis.PanaCast;
using GNAudio.DeviceApis.UsbDeviceInformation;
using GNAudio.DeviceApis.UsbDeviceScanning;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;
using CydaZo.Helpers;
using NLog.Extensions.Logging;

namespace CydaZo.Commands
{
    public class CommandFactory : CommandFactory<ExitCode>
    {
        /// <summary>
        /// Set at the start of Create, before any service setup, so it holds the requested type
        /// even when creation throws.
        /// </summary>
        public Type LastCommandType { get; private set; }
        
        public override Command<ExitCode> Create(Type commandType, object parameters)
        {
            LastCommandType = commandType;
            var services = ConfigureServices();
            // Registering under the base type means a request for, e.g., Command<ExitCode,
            // CheckPreconditionsSettings> yields a CheckPreconditionsCommand.
            services.AddSingleton(commandType.BaseType, commandType);
            ConfigureLogging(services, parameters);

            // Index 1 of the base type's generic arguments is the settings type, e.g.
            // CheckPreconditionsSettings for Command<ExitCode, CheckPreconditionsSettings>; this
            // needs the command to derive directly from the two-argument generic Command, else the
            // base type has fewer arguments and the index fails.
            var settingsType = commandType.BaseType.GetGenericArguments()[1];
            services.AddSingleton(settingsType, parameters);
            if (parameters is IDeviceInfoConfiguration inputInfoConfiguration)
            {
                // The generic AddSingleton infers the interface type from the pattern variable, so
                // the settings object is also resolvable as IDeviceInfoConfiguration.
                services.AddSingleton(inputInfoConfiguration);
            }


            if (parameters is IDeviceMatchConfiguration deviceMatchConfiguration)
            {
                // Registers the identification group under its own type,
                // DeviceIdentificationSettings, for services that take it directly.
                services.AddSingleton(deviceMatchConfiguration.DeviceIdentificationSettings);
            }

            var provider = services.BuildServiceProvider();
            // The logger is resolved before the command so a failure while building the command
            // can still be logged.
            var logger = provider.GetRequiredService<ILogger<CommandFactory>>();

            // Placed before the try, so the provider is handed over even when resolving the
            // command throws.
            RegisterDisposable(provider);

            try
            {
                // The wrapper is closed over the runtime type of the settings object, e.g.
                // LoggingCommandWrapper<CheckPreconditionsSettings>; the open generic registration
                // in ConfigureServices is what lets this resolve.
                return (Command<ExitCode>)provider.GetRequiredService(
                    typeof(LoggingCommandWrapper<>).MakeGenericType(parameters.GetType()));
            }
            catch (Exception e)
            {
                logger.LogError(e, $"Could not create a {commandType.Name} to execute the request.");
                // Bare throw rethrows the same exception with its stack trace after logging.
                throw;
            }
        }

        public override void Cleanup()
        {
            
        }

        private ServiceCollection ConfigureServices()
        {
            // One AppSettings instance is registered both as itself and as
            // IFirmwareUpdateInfoSettings, so both resolve to the same object.
            var settings = new AppSettings();
            
            var services = new ServiceCollection();

            // The Func registrations hand out factories that resolve the firmware updater process
            // or PanaCast updater only when invoked; IDeviceFwuInfoRepository loads the default
            // device info when first resolved, and the non-generic ILogger resolves to the
            // ILogger<FwuManager> instance.
            services.AddUsbDeviceScanner(VendorId.Fenlario, VendorId.AltiaSystems)
                   .AddFirmwareUpdate()
                   .AddGnHid()
                   .AddSingleton((Func<IServiceProvider, Func<IFirmwareUpdaterProcess>>) (c => (() => c.GetRequiredService<IFirmwareUpdaterProcess>())))
                   .AddSingleton(typeof(LoggingCommandWrapper<>))
                   .AddSingleton<ListDevicesCommand>()
                   .AddSingleton<ListAttachedDevicesCommand>()
                   .AddSingleton<FirmwareVersionCommand>()
                   .AddSingleton<FirmwareStatusCheckCommand>()
                   .AddSingleton<FirmwareUpdateCommand>()
                   .AddSingleton<MatchDevicesCommand>()
                   .AddSingleton<DeviceInfoCommand>()
                   .AddSingleton<IPanaCastApiFactory, PanaCastApiFactory>()
                   .AddSingleton<IPreconditionChecker, PreconditionChecker>()
                   .AddSingleton<ICommandLineQueryDeviceMatcher, CommandLineQueryDeviceMatcher>()
                   .AddSingleton<IDeviceQueryProvider, CommandLineDeviceQueryProvider>()
                   .AddSingleton<IFirmwareUpdaterFactoryWrapper, FirmwareUpdaterFactoryWrapper>()
                   .AddSingleton((Func<IServiceProvider, Func<IPanaCastFirmwareUpdater>>) (c => (() => c.GetRequiredService<IPanaCastFirmwareUpdater>())))
                   .AddSingleton<ILogger>(c => c.GetRequiredService<ILogger<FwuManager>>())
                   .AddSingleton<IProgressMonitor>(ConsoleProgressMonitor.Instance)
                   .AddSingleton<IDeviceFwuInfoLoader, DeviceFwuInfoLoader>()
                   .AddSingleton<IDeviceInfoParser, DeviceInfoParser>()
                   .AddSingleton<IDeviceFwuInfoRepository>(c=>c.GetRequiredService<IDeviceFwuInfoLoader>().LoadDefaultDeviceFwuInfo())
                   .AddSingleton(settings)
                   .AddSingleton<IFirmwareUpdateInfoSettings>(settings)
                   .AddSingleton<IFirmwareUpdaterProcess, FwuManager>()
                   .AddSingleton<IDeviceInfoStore, AppDataDeviceInfoStore>()
                   .AddSingleton<IHubService, HubService>()
                   .AddSingleton<IPanaCastFirmwareUpdater, PanaCastFirmwareUpdater>()
                   .AddSingleton<IDeviceFactory, DeviceFactory>()
                   .AddSingleton<IPreconditionFormatterFactory, PreconditionFormatterFactory>()
                   .AddSingleton<TabularPreconditionFormatter>()
                   .AddSingleton<JsonPreconditionFormatter>()
                   .AddSingleton<IDeviceInfoFormatterFactory, DeviceInfoFormatterFactory>()
                   .AddSingleton<TabularDeviceInfoFormatter>()
                   .AddSingleton<JsonDeviceInfoFormatter>()
                   .AddSingleton<IEnvironmentInfo, EnvironmentInfo>()
                   .AddSingleton<IFirmwareConstraintsService, FirmwareConstraintsService>()
                   .AddSingleton<IDeviceMatcher, DeviceMatcher>()
                   .AddSingleton<IMatchingDeviceRepository, MatchingDeviceRepository>()
                   .AddSingleton<FirmwareUpdateService>()
                   .AddSingleton<IFirmwareBuildVectorValidator, FirmwareBuildVectorValidator>()
                   .AddSingleton<IBuildVectorValidator, BuildVectorValidator>()
                   .AddSingleton<IJsonFirmwareUpdateInfoConverter, JsonFirmwareUpdateInfoConverter>();

            return services;
        }

        private void ConfigureLogging(ServiceCollection services, object parameters)
        {
            // A log file is set up only when the settings implement ILogConfiguration and
            // CreateLogFile is true; LogSettings must then be non-null, as it is read before the
            // flag.
            if (parameters is ILogConfiguration logConfiguration && logConfiguration.LogSettings.CreateLogFile)
            {
                ConfigureLogging(services, logConfiguration.LogSettings);
            }
            else
            {
                // Configure logging to do nothing
                services.AddSingleton(typeof(ILogger<>), typeof(Microsoft.Extensions.Logging.Abstractions.NullLogger<>));
            }
        }

         private void ConfigureLogging(ServiceCollection services, LogSettings logSettings)
         {
             try
             {
                 // All logging goes through NLog with the configuration built from the log
                 // settings, and Debug as the minimum level.
                 services.AddLogging(c => c.AddNLog(NLogSetup.CreateLoggingConfiguration(logSettings)).SetMinimumLevel(LogLevel.Debug));
             }
             catch (Exception)
             {
                 // Any exception while building the logging setup is replaced by
                 // LogFileCreationException, without the original passed along.
                 throw new LogFileCreationException();
             }
         }
    }
}
