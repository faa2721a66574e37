namespace GNAudio.DeviceApis.PanaCast
{
    /// <summary>
    /// Opens the PanaCast API.
    /// </summary>
    public interface IPanaCastApiFactory
    {
        IPanaCastApi CreateApi();
    }
}
