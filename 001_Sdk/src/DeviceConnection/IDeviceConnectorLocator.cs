/*
 * Supplies DeviceConnectorInfo describing the device connector.
 */
namespace Fenlario.NET.Sdk.DeviceConnection
{
    interface IDeviceConnectorLocator
    {
        DeviceConnectorInfo GetDeviceConnectorInfo();
    }
}
