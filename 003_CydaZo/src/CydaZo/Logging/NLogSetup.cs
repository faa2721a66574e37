/*
 * Builds an NLog configuration that sends every level, Trace through Fatal, from all loggers to
 * one file. A null or empty location or file name falls back to the LogSettings defaults.
 */
using System.IO;
using System.Reflection;
using CydaZo.Configuration;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace CydaZo.Logging
{
    internal class NLogSetup
    {
        public static LoggingConfiguration CreateLoggingConfiguration(LogSettings logSettings)
        {
            var logLocation = string.IsNullOrEmpty(logSettings.LogLocation) ? LogSettings.DefaultLogLocation : logSettings.LogLocation;
            var logFileName = string.IsNullOrEmpty(logSettings.LogFilename) ? LogSettings.DefaultLogName : logSettings.LogFilename;

            // Registers this assembly's layout renderers before the layout below is built, so the
            // gnaudio-exception token can be resolved.
            LogManager.Setup().SetupExtensions(s => s.RegisterAssembly(Assembly.GetExecutingAssembly()));

            var fileTarget = new FileTarget("logfile")
            {
                FileName = Path.Combine(logLocation, logFileName),
                DeleteOldFileOnStartup = true,
                Layout = "${longdate:universalTime=true} UTC ${level}: ${message}${gnaudio-exception}${exception}",
            };

            // When DefaultLocation is set, the previous log file is archived at startup instead of
            // deleted.
            if (logSettings.DefaultLocation)
            {
                ConfigureArchiving(fileTarget);
            }

            var config = new LoggingConfiguration();
            config.AddRule(LogLevel.Trace, LogLevel.Fatal, fileTarget, "*");

            return config;
        }

        private static void ConfigureArchiving(FileTarget target)
        {
            target.DeleteOldFileOnStartup = false;
            target.ArchiveOldFileOnStartup = true;
            // Archives go to an archive folder under the default location, named by date to the
            // minute plus a sequence number, and at most 20 are kept.
            target.ArchiveFileName = Path.Combine(LogSettings.DefaultLogLocation, "archive", "logfile_{#}.txt");
            target.ArchiveNumbering = ArchiveNumberingMode.DateAndSequence;
            target.ArchiveDateFormat = "yyyy-MM-dd HH-mm";
            target.MaxArchiveFiles = 20;
        }
    }
}
