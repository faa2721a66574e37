/*
 * Events are sent without a result; reads and writes take a millisecond timeout and return packet
 * observables.
 */
namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    internal interface IGnpQueue
    {
        void SendEvent(GnpPacket packet);

        IObservable<GnpPacket> SendRead(GnpPacket packet, int timeoutMs);

        IObservable<GnpPacket> SendWrite(GnpPacket packet, int timeoutMs);
    }
}
