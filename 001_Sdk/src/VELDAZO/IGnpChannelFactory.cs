using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.ConnectionDetection;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO
{
    /// <summary>
    ///  This is an optimization of the connection detection, where we cache the GnpChannel
    ///  created in the connection detection and pass it along to the GetChannel below or when
    ///  creating the device model context.
    /// </summary>
    interface IGnpChannelFactory
    {
        /// <summary>
        /// Creates a new IGnpChannel instance for the provided HID channel.
        /// </summary>
        IConnectionGnpChannel CreateGnpChannel(string transportId, IHidChannel hidChannel, IDisconnectMonitor disconnectMonitor);

        /// <summary>
        /// Takes the same arguments as CreateGnpChannel. Callers choose child behaviour by calling
        /// this method, since no parameter distinguishes the two.
        /// </summary>
        IConnectionGnpChannel CreateChildGnpChannel(string transportId, IHidChannel hidChannel, IDisconnectMonitor disconnectMonitor);
    }
}
