namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    /// <summary>
    /// The two-bit packet type of a GNP packet's attribute byte.
    /// </summary>
    internal enum PacketType
    {
        Read = 0,
        Write = 1,
        Reply = 2,
        Event = 3
    }
}
