/*
 * Creates device connector instances through a single Create method.
 */
namespace Fenlario.NET.Sdk.DeviceConnection
{
    interface IDeviceConnectorFactory
    {
        IDeviceConnector Create();
    }
}
