/*
 * Combines the read and write contracts over one shared command pair, adding nothing.
 */
namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    internal interface IGnpReadWriteCommand<R, W> : IGnpReadCommand<R>, IGnpWriteCommand<W>
    {
    }
}
