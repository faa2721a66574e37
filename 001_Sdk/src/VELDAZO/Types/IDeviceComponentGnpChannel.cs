using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    /// <summary>
    /// The connection channel and address through which one device component is reached.
    /// </summary>
    internal interface IDeviceComponentGnpChannel : IDisconnectable
    {
        IConnectionGnpChannel Channel { get; }

        GnpAddress Address { get; }
    }
}
