/*
 * Creates root connections from a transport id, a HID descriptor and a connection type, and
 * creates child connections from a parent connection plus a GnpAddress.
 */
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    interface IConnectionFactory
    {
        IConnectionInternal CreateConnection(string transportId, HidDescriptor descriptor, ConnectionType connectionType);
        IConnectionInternal CreateChildConnection(IConnectionInternal parentConnection, GnpAddress address);
    }
}
