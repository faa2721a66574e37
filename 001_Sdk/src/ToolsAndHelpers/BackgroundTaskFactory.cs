using System;
using System.Threading;
using System.Threading.Tasks;

namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// Starts work in the background.
    /// </summary>
    internal static class BackgroundTaskFactory
    {
        /// <summary>
        /// Runs the function on the thread pool; the token only prevents a start that has not happened yet.
        /// </summary>
        public static Task Start(Func<Task> function, CancellationToken cancellationToken)
        {
            return Task.Run(function, cancellationToken);
        }
    }
}
