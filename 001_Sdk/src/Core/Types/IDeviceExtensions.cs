/*
 * Small checks on a device: whether it is a dongle, by its type, and whether it supports GNP, by
 * trying to fetch its GNP channel.
 */
namespace Fenlario.NET.Sdk.Core.Types
{
    public static class IDeviceExtensions
    {
        public static bool IsDongle(this IDevice device)
        {
            return device.Type == DeviceType.Dongle;
        }

        internal static bool SupportsGnp(this IDevice device)
        {
            try
            {
                // The device counts as GNP-capable when this call returns, and as not capable when
                // it throws SdkUsageException.
                device.GetGnpChannel();
                return true;
            }
            catch (SdkUsageException)
            {
                return false;
            }
        }
    }
}
