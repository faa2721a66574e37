// Stand-in for Microsoft.VisualBasic.Devices.ComputerInfo (Microsoft.VisualBasic.Forms, Windows desktop framework
// only): the two members CydaZo logs, OSFullName and OSVersion, taken from the runtime.
using System.Runtime.InteropServices;

namespace Microsoft.VisualBasic.Devices
{
    /// <summary>
    /// Information about the computer's operating system.
    /// </summary>
    public class ComputerInfo
    {
        /// <summary>
        /// The full name of the operating system, e.g. "Debian GNU/Linux 13 (trixie)".
        /// </summary>
        public string OSFullName => RuntimeInformation.OSDescription;

        /// <summary>
        /// The version of the operating system, 'major.minor.build.revision'.
        /// </summary>
        public string OSVersion => Environment.OSVersion.Version.ToString();
    }
}
