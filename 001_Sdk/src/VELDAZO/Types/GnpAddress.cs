namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    /// <summary>
    /// Address of a node on a GNP bus.
    /// </summary>
    internal enum GnpAddress : byte
    {
        PcAddr = 0x00,
        BaseAddr = 0x01,
        Hs1Addr = 0x02,
        Headset2 = 0x03,
        CradleAddr = 0x04,
        HsCradleAddr = 0x05,
        HsBtUsbAddr = 0x06,
        DeskHub = 0x07,
        Mobile = 0x0A
    }
}
