/*
 * Registers the firmware updater factory, the precondition checker factory and the SDK device
 * session as singletons.
 */
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.FirmwareUpdate.Preconditions;
using GNAudio.DeviceApis.UsbDeviceScanning;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace GNAudio.DeviceApis.FirmwareUpdate
{
    public static class FirmwareUpdateServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the firmware updaters and the protocol precondition checkers.
        /// </summary>
        public static IServiceCollection AddFirmwareUpdate(this IServiceCollection services)
        {
            // TryAdd keeps a session already registered, for example by AddGnHid, so both
            // extensions share one instance.
            services.TryAddSingleton<FenlarioDeviceSession>();
            return services
                .AddSingleton<IFirmwareUpdaterFactory, FirmwareUpdaterFactory>()
                .AddSingleton<IProtocolPreconditionCheckerFactory, ProtocolPreconditionCheckerFactory>();
        }
    }
}
