using System.Reflection;

namespace CydaZo
{
    /// <summary>
    /// Information about the firmware updater application itself.
    /// </summary>
    public static class FirmwareUpdaterInfo
    {
        /// <summary>
        /// The version of the application, as <c>-version</c> prints it.
        /// </summary>
        public static string Version => typeof(FirmwareUpdaterInfo).Assembly.GetName().Version?.ToString();
    }
}
