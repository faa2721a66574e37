namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices
{
    /// <summary>
    /// The desk hub some devices carry, which is updated on its own.
    /// </summary>
    public interface IHubService
    {
        bool IsAttachedThroughHub(IDevice device);

        /// <summary>
        /// Switches the device's hub into firmware-update mode, in which it attaches as a device of its own.
        /// </summary>
        IRecoverableDevice SetHubInDfuMode(IDevice device);
    }
}
