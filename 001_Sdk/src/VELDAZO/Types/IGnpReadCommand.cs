/*
 * Adds to the command pair a function that turns a packet into R.
 */
namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    internal interface IGnpReadCommand<R> : IGnpCommand
    {
        Func<GnpPacket, R> Deserialize { get; }
    }
}
