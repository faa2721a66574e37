namespace CydaZo.Commands
{
    /// <summary>
    /// Lets a json device info file follow the xml path: convert it to a temporary xml file, use
    /// that file, then call Cleanup. SaveFirmwareUpdateInfoCommand calls Cleanup in a finally
    /// block, so it runs even when the convert throws.
    /// </summary>
    public interface IJsonFirmwareUpdateInfoConverter
    {
        /// <summary>
        /// Check that the specified path point to a function that is a json configuration.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns><c>true</c> if the specified path points to a json configuration. <c>false</c> if the path points to a normal xml file or doesn't exists.</returns>
        bool IsJsonConfiguration(SaveDeviceFirmwareUpdateInfoCommandSettings settings);

        /// <summary>
        /// Convert a json configuration into xml, and returns the file path of the new xml file. The method assumes the specified path points to a json configuration.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns>Returns the path to the xml configuration, if the convert is successful.</returns>
        ///  <exception cref="T:System.IO.FileNotFoundException">Thrown if the specified path doesn't exists.</exception>
        /// <exception cref="T:System.UnauthorizedAccessException">Thrown if the user lacks accessrights</exception>
        string ConvertJsonConfigurationToXml(SaveDeviceFirmwareUpdateInfoCommandSettings settings);

        /// <summary>
        /// Cleanup the temporary files created during the convert process</summary>
        void Cleanup();
    }
}
