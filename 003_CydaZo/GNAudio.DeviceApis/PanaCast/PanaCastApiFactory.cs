using PanaCastAPI;

namespace GNAudio.DeviceApis.PanaCast
{
    /// <summary>
    /// Opens the PanaCast API over Altia's PanaCast SDK.
    /// </summary>
    public class PanaCastApiFactory : IPanaCastApiFactory
    {
        public IPanaCastApi CreateApi()
        {
            return new PanaCastApi(new PanaCastManagedApi());
        }
    }
}
