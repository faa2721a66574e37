/*
 * Transport log settings, disabled by default. Both the default and any assigned log path have
 * environment variables such as %TEMP% expanded.
 */
using System;

namespace Fenlario.NET.Sdk.Configuration
{
    internal class TransportLoggingConfiguration
    {
        public const string DefaultLogPath = "transport.log";

        public bool Enabled { get; set; }

        private string logPath = Environment.ExpandEnvironmentVariables(DefaultLogPath);

        public string LogPath
        {
            get => logPath;
            set => logPath = Environment.ExpandEnvironmentVariables(value);
        }
    }
}
