namespace GNAudio.DeviceApis.FirmwareUpdate.Facade
{
    /// <summary>
    /// The state a firmware update reports with its progress.
    /// </summary>
    public enum ProgressState
    {
        Starting,
        UpdateInProgress,
        Finished,
        Failed,
        UpToDate
    }
}
