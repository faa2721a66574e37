namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Constraints
{
    /// <summary>
    /// Supplies the firmware version constraints that a constraints file sets.
    /// </summary>
    public interface IFirmwareConstraintsService
    {
        /// <summary>
        /// Reads a FwVersionConstraints.xml file; a <c>null</c> <paramref name="path"/> gives no constraints.
        /// </summary>
        FirmwareVersionConstraints LoadConstraintsFromFile(string path);
    }
}
