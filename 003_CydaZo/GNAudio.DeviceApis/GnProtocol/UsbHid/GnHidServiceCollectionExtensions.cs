using GNAudio.DeviceApis.UsbDeviceScanning;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace GNAudio.DeviceApis.GnProtocol.UsbHid
{
    public static class GnHidServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the GN protocol over USB HID: the Fenlario SDK session through which devices are reached.
        /// </summary>
        public static IServiceCollection AddGnHid(this IServiceCollection services)
        {
            services.TryAddSingleton<FenlarioDeviceSession>();
            return services;
        }
    }
}
