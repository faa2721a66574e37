/*
 * Registers one shared FenlarioDeviceSession in a dependency injection container, along with the
 * two scanning services built on it.
 */
using GNAudio.DeviceApis.UsbDeviceInformation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace GNAudio.DeviceApis.UsbDeviceScanning
{
    public static class UsbDeviceScanningServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the scanning of attached USB devices of the given vendors.
        /// </summary>
        public static IServiceCollection AddUsbDeviceScanner(this IServiceCollection services, params VendorId[] vendorIds)
        {
            // TryAdd keeps a session that is already registered, so repeated calls still share a
            // single SDK session.
            services.TryAddSingleton<FenlarioDeviceSession>();
            return services
                .AddSingleton<IUsbDeviceInfoService>(c => new UsbDeviceInfoService(c.GetRequiredService<FenlarioDeviceSession>(), vendorIds))
                .AddSingleton<IDriverService, DriverService>();
        }
    }
}
