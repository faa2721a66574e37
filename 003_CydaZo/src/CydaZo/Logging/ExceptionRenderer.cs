/*
 * Registers the "gnaudio-exception" layout token. It writes the event's exception and up to four
 * inner exceptions, each as its type name, message and stack trace, starting on new lines.
 */
using System;
using System.Text;
using NLog;
using NLog.Config;
using NLog.LayoutRenderers;

namespace CydaZo.Logging
{
    [LayoutRenderer("gnaudio-exception")]
    [ThreadAgnostic]
    public class ExceptionRenderer : LayoutRenderer
    {
        private const int MaxDepth = 5;

        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            if (logEvent.Exception == null)
            {
                return;
            }

            Flatten(builder, logEvent.Exception);
        }

        private void Flatten(StringBuilder builder, Exception exception)
        {
            for (int i = 0; exception != null && i < MaxDepth; i++, exception = exception.InnerException)
            {
                PrintException(builder, exception);
            }
        }

        private void PrintException(StringBuilder builder, Exception ex)
        {
            builder.AppendLine();
            builder.AppendLine($"{ex.GetType().Name}: {ex.Message}");
            builder.Append(ex.StackTrace);

            // The separator depends only on an inner exception existing, so a chain longer than
            // MaxDepth still ends with a separator after the fifth entry.
            if (ex.InnerException != null)
            {
                builder.AppendLine();
                builder.Append("--------");
            }
        }
    }
}
