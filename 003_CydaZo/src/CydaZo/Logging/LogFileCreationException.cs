/*
 * Exception with a fixed message for a failed creation of the log file or log directory.
 */
using System;

namespace CydaZo.Logging
{
    public class LogFileCreationException : Exception
    {
        public LogFileCreationException()
            : base("Could not create log file or log directory")
        {
        }
    }
}
