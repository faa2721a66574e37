/*
 * Ways a connection can be made: Bluetooth, indirect, or USB.
 */
namespace Fenlario.NET.Sdk.Core.Types
{
    public enum ConnectionType
    {
        Bluetooth,
        Indirect,
        Usb,
    }
}
