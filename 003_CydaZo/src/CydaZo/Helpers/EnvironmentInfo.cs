/*
 * Reports an ARM processor when the machine-level PROCESSOR_ARCHITECTURE variable starts with
 * "arm" in any letter case. A missing or empty variable gives false.
 */
using System;

namespace CydaZo.Helpers
{
    public class EnvironmentInfo : IEnvironmentInfo
    {
        public bool IsArmProcessor
        {
            get
            {
                string processorArchitecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE",
                    EnvironmentVariableTarget.Machine);

                return !string.IsNullOrEmpty(processorArchitecture) && processorArchitecture.ToLower().StartsWith("arm");
            }
        }
    }
}
