/*
 * Builds the SDK object graph and returns its API. InitManualSdk creates the logger, reads
 * configuration from the file system, and builds the transport, power-mode detection and the
 * connection and device detector chain. It then adds a power-resume background service and returns
 * the API without starting it. InitSdk does the same and then calls Start.
 */
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.ConnectionDetection;
using Fenlario.NET.Sdk.Configuration;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.DeviceConnection;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.Logging;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    public static class Init
    {
        /// <summary>
        ///     <para>Initiates the SDK.</para>
        /// </summary>
        public static IApi InitSdk(Config config = null)
        {
            var api = InitManualSdk(config);
            api.Start();
            return api;
        }

        public static IManualApi InitManualSdk(Config config = null)
        {
            // Debug logging is on only when a config is given and DebugLogging is true; a null
            // config falls back to Error.
            var logLevel = config?.DebugLogging == true ? LogLevel.Debug : LogLevel.Error;
            var logger = new SubjectLogger(logLevel);

            logger.Write(typeof(Init).Assembly.GetName().Name + " is initializing...", LogLevel.Info);

            var fileSystem = new FileSystem();
            var configurationService = new ConfigurationService(logger, fileSystem);
            var sdkConfiguration = configurationService.ReadConfiguration();

            var connectorLocator = CreateDeviceConnectorLocator(sdkConfiguration.DeviceConnector);
            var connector = new DeviceConnectorFactory(connectorLocator);
            ITransport transport = new Transport(logger, connector);

            // Wrapping happens before any other component receives the transport, so all of them
            // use the logging decorator when it is enabled.
            if (sdkConfiguration.TransportLogging.Enabled)
            {
                transport = new LoggingTransport(sdkConfiguration.TransportLogging, transport, logger, fileSystem);
            }

            var powerChangeDetector = new PowerModeChangeDetector(transport);
            var deviceDetector = CreateDeviceDetector(sdkConfiguration, transport, logger, powerChangeDetector);

            var configValidator = new ConfigValidator(logger);
            // Validates the caller's config after the detector chain is built; the file-based
            // sdkConfiguration is not passed to the validator.
            configValidator.Validate(config);

            var powerResumeEventHandler = new PowerResumeEventHandler(deviceDetector.DeviceObservables, powerChangeDetector);

            var backgroundServices = new IBackgroundService[] { powerResumeEventHandler };
            return new Api(deviceDetector, transport, backgroundServices, logger, config);
        }

        /// <summary>
        /// A blank or whitespace path selects the operating system's locator; anything else uses
        /// the configured connector.
        /// </summary>
        private static IDeviceConnectorLocator CreateDeviceConnectorLocator(DeviceConnectorConfiguration config)
        {
            if (string.IsNullOrWhiteSpace(config.Path))
            {
                return new OsDeviceConnectorLocator();
            }

            return new SpecificDeviceConnectorLocator(config);
        }

        /// <summary>
        /// Builds the chain bottom-up. The GNP channel factory feeds the connection factory, which
        /// serves both the root detector (with the address prober) and the child detector factory
        /// (with the serial-reading event factory). Both detectors are combined into the
        /// ConnectionDetector.
        /// </summary>
        private static DeviceDetector CreateDeviceDetector(
            SdkConfiguration sdkConfiguration,
            ITransport transport,
            ILogger logger,
            IPowerModeChangeDetector powerChangeDetector)
        {
            var gnpChannelFactory = new GnpChannelFactory(sdkConfiguration.Gnp, logger, transport);

            var connectionFactory = new ConnectionFactory(
                logger,
                transport,
                gnpChannelFactory,
                powerChangeDetector);

            var gnpProber = new GnpAddressProbe();
            var rootConnectionDetector = new RootConnectionDetector(transport, logger, connectionFactory, gnpProber);
            var serialNumberReader = new SerialNumberReader();
            var connectionEventFactory = new ConnectionEventFactory(logger, serialNumberReader);
            var childConnectionDetectorFactory = new ChildConnectionDetectorFactory(connectionEventFactory, connectionFactory);
            var connectionDetector = new ConnectionDetector(rootConnectionDetector, childConnectionDetectorFactory);

            return new DeviceDetector(connectionDetector, logger);
        }
    }
}
