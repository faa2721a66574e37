/*
 * Shortcuts that wrap messages and exceptions into LogEvent objects for ILogger.Write, using the
 * NetLib layer by default. Info logs at Info level. Both Error overloads log at Error level, and
 * the exception overload appends the exception text on a new line after the message.
 */
using System;

namespace Fenlario.NET.Sdk.Core.Types
{
    internal static class ILoggerExtensions
    {
        public static void Write(this ILogger logger, string message, LogLevel level = LogLevel.Info, StackLayer layer = StackLayer.NetLib)
        {
            logger.Write(new LogEvent(message, level, layer));
        }

        public static void WriteException(this ILogger logger, Exception ex, StackLayer layer = StackLayer.NetLib)
        {
            logger.Write(new LogEvent(ex.ToString(), LogLevel.Error, layer));
        }

        public static void Info(this ILogger logger, string message)
        {
            logger.Write(message);
        }

        public static void Error(this ILogger logger, string message)
        {
            logger.Write(message, LogLevel.Error);
        }
        
        public static void Error(this ILogger logger, Exception ex, string message)
        {
            logger.Write($"{message}{Environment.NewLine}{ex}", LogLevel.Error);
        }
    }
}
