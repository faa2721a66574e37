namespace GNAudio.DeviceApis.GnProtocol
{
    /// <summary>
    /// GN protocol node addresses; each equals the Fenlario SDK's GnpAddress of the same node.
    /// </summary>
    public enum Address
    {
        BASE = 0x01,
        HS1 = 0x02,
        DESK_HUB = 0x07
    }
}
