/*
 * Declares one operation that maps a GnpPacket to a returned GnpPacket.
 */
namespace Fenlario.NET.Sdk.VELDAZO.PacketTransforms
{
    internal interface IEventAddressRemapper
    {
        GnpPacket RemapAddress(GnpPacket packet);
    }
}
