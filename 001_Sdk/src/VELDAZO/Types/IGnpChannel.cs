namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    /// <summary>
    /// The GNP bus of a device, spanning the addresses of all its components.
    /// </summary>
    internal interface IGnpChannel : IConnectionGnpChannel
    {
        GnpAddress PrimaryAddress { get; }

        IEnumerable<GnpAddress> Addresses { get; }
    }
}
