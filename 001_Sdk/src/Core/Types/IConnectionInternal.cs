/*
 * Internal connection view that adds the HID and Gnp channels, the internal device, and SetDevice
 * to attach a device.
 */
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.Core.Types
{
    interface IConnectionInternal : IConnection
    {
        IHidChannel HidChannel { get; }
        IConnectionGnpChannel GnpChannel { get; }
        IDeviceInternal InternalDevice { get; }

        void SetDevice(IDeviceInternal device);
    }
}
