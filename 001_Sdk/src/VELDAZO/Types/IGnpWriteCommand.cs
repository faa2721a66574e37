/*
 * Adds to the command pair a function that turns a W value into bytes.
 */
namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    internal interface IGnpWriteCommand<W> : IGnpCommand
    {
        Func<W, byte[]> Serialize { get; }
    }
}
