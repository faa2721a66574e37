/*
 * Builds GNP channels over HID connections, each with its own queue and lock, for either a main
 * connection or a child. Both public methods wrap the HID channel through HidGnpIo.Create and
 * return null when that yields no IO, so callers must handle a missing channel.
 */
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.Configuration;
using Fenlario.NET.Sdk.ConnectionDetection;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO
{
    internal class GnpChannelFactory : IGnpChannelFactory
    {
        private readonly GnpConfiguration configuration;
        private readonly ILogger logger;
        private readonly ITransport transport;

        public GnpChannelFactory(GnpConfiguration configuration, ILogger logger, ITransport transport)
        {
            this.configuration = configuration;
            this.logger = logger;
            this.transport = transport;
        }

        public IConnectionGnpChannel? CreateGnpChannel(string transportId, IHidChannel? hidChannel, IDisconnectMonitor disconnectMonitor)
        {
            var gnpIo = HidGnpIo.Create(hidChannel, transportId, logger);
            return CreateGnpChannel(gnpIo, disconnectMonitor);
        }

        public IConnectionGnpChannel? CreateChildGnpChannel(string transportId, IHidChannel? hidChannel, IDisconnectMonitor disconnectMonitor)
        {
            // Child channels get NullLogger for their HID IO, so that IO logs nothing, while the
            // queue still uses the factory's logger.
            var gnpIo = HidGnpIo.Create(hidChannel, transportId, NullLogger.Instance);
            return CreateGnpChannel(gnpIo, disconnectMonitor);
        }

        private ConnectionGnpChannel? CreateGnpChannel(IGnpIo? gnpIo, IDisconnectMonitor disconnectMonitor)
        {
            if (gnpIo is not null)
            {
                // Every channel uses the configured source address and a new GnpLock built on the
                // shared transport.
                return new ConnectionGnpChannel(
                   configuration.SourceAddress,
                    new GnpQueue(gnpIo, new GnpLock(transport), disconnectMonitor, logger),
                    gnpIo);
            }

            return null;
        }
    }
}
