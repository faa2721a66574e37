namespace GNAudio.DeviceApis.FirmwareUpdate.Facade
{
    /// <summary>
    /// Receives the progress of a firmware update.
    /// </summary>
    public interface IProgressMonitor
    {
        /// <summary>
        /// Called whenever the update progresses or changes state.
        /// </summary>
        /// <param name="percentage">The progress, 0 to 100.</param>
        /// <param name="state">The state of the update.</param>
        void ProgressChanged(int percentage, ProgressState state);
    }
}
