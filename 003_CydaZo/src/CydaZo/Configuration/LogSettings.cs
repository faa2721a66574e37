/*
 * Command-line logging options: whether to write a log file, and an optional file name and
 * directory, with defaults held in static fields.
 */
using GNAudio.CommandLineParser.ParameterAttributes;

namespace CydaZo.Configuration
{
    public class LogSettings
    {
        /// <summary>
        /// Taken from AppSettings.UserDataPath when this class is first used.
        /// </summary>
        public static readonly string DefaultLogLocation = AppSettings.UserDataPath;
        public static readonly string DefaultLogName     = "logfile.txt";

        [Switch(new[] { "l", "log" }, Description = "Create log file in the directory specified by the 'loglocation' parameter or default to %LOCALAPPDATA%\\Fenlario")]
        public bool CreateLogFile { get; set; }
        
        [Parameter(new[] { "logname" }, Description = "Specify the log filename. Default name is 'logfile.txt'")]
        public string LogFilename { get; set; }
        
        [Parameter(new[] { "loglocation" }, Description = "Specify a directory for log files. Default location is %LOCALAPPDATA%\\Fenlario")]
        public string LogLocation { get; set; }

        /// <summary>
        /// True only when both LogLocation and LogFilename are null or empty; giving just a file
        /// name already makes it false.
        /// </summary>
        public bool DefaultLocation => string.IsNullOrEmpty(LogLocation) && string.IsNullOrEmpty(LogFilename);
    }
}
