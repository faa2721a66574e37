/*
 * Finds the GNP channel of a device. A disconnected device throws DeviceDisconnectedException. A
 * device that is not IDeviceInternal, or whose GnpChannel is null, throws SdkUsageException. The
 * IDeviceInternal overload casts to IDevice and calls the first method.
 */
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.Core.Types
{
    internal static class DeviceExtensionsInternal
    {
        internal static IGnpChannel GetGnpChannel(this IDevice device)
        {
            if (!device.IsConnected)
            {
                throw new DeviceDisconnectedException();
            }

            if (device is IDeviceInternal deviceInternal && deviceInternal.GnpChannel is {} gnpChannel)
            {
                return gnpChannel;
            }

            throw new SdkUsageException("The device has no connection that supports GNP.");
        }

        public static IGnpChannel GetGnpChannel(this IDeviceInternal device)
        {
            return GetGnpChannel((IDevice) device);
        }
    }
}
