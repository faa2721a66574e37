/*
 * Writes firmware update progress to the console as one line per report, giving the percentage and
 * a short phrase for the state. One shared instance is exposed, and the static Failed helper
 * reports through that same instance.
 */
using System;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;

namespace CydaZo
{
    internal class ConsoleProgressMonitor : IProgressMonitor
    {
        public static readonly ConsoleProgressMonitor Instance = new ConsoleProgressMonitor();
        
        /// <summary>
        /// Reports failure with the percentage fixed at 100, so the failure line reads as the final
        /// report.
        /// </summary>
        internal static void Failed()
        {
            Instance.ProgressChanged(100, ProgressState.Failed);
        }

        public void ProgressChanged(int percentage, ProgressState state)
        {
            // There is no default branch, so any state not listed here prints nothing.
            switch (state)
            {
                case ProgressState.Starting:
                    Console.WriteLine($"{percentage}%  starting..");
                    break;

                case ProgressState.UpdateInProgress:
                    Console.WriteLine($"{percentage}%  updating..");
                    break;

                case ProgressState.Finished:
                    Console.WriteLine($"{percentage}%  complete");
                    break;

                case ProgressState.Failed:
                    Console.WriteLine($"{percentage}%  failed");
                    break;

                case ProgressState.UpToDate:
                    Console.WriteLine($"{percentage}%  already up-to-date");
                    break;    
            }
        }
    }
}
