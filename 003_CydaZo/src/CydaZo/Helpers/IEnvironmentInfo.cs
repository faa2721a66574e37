namespace CydaZo.Helpers
{
    /// <summary>
    /// A true value corresponds to ExitCode.FirmwareUpdateNotSupportedOnArmProcessor.
    /// </summary>
    public interface IEnvironmentInfo
    {
        /// <summary>
        /// Gets a value indicating whether the underlying processor is an ARM processor.
        /// </summary>
        /// <remarks>Firmware update is unsupported on ARM processors on the Windows platform.</remarks>
        bool IsArmProcessor { get; }
    }
}
