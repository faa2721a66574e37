namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    /// <summary>
    /// Raw GNP packet input and output on one transport.
    /// </summary>
    internal interface IGnpIo
    {
        string TransportId { get; }

        IObservable<GnpPacket> Input { get; }

        void SendOutput(GnpPacket packet);
    }
}
