/*
 * Command-line options that identify the device a command acts on: instance ID, normal-mode PIDs,
 * firmware-update-mode PIDs and serial number all belong to one required set named Device
 * Identifier. PIDs are given in hex and may repeat. ProductIds copies the initial PIDs into a
 * mutable list on first access and returns that same list afterwards.
 */
using System.Collections.Generic;
using System.Globalization;
using GNAudio.CommandLineParser.ParameterAttributes;

namespace CydaZo.Configuration
{
    public class DeviceIdentificationSettings
    {
        private const string DeviceIdentifierSet = "Device Identifier";
        
        [Parameter(new string[] { "instanceid" }, Description = "Device Instance ID (Windows PnP) of connected USB device. Used for update of a single device")]
        [RequireSet(DeviceIdentifierSet)]
        public string DeviceInstanceId { get; set; }

        /// <summary>
        /// Parsed as hex, so an argument of 2e yields the value 46; each repeated option adds one
        /// entry to the array.
        /// </summary>
        [Parameter(new[] {"p", "pid"}, Description = "PID of connected USB device. Used for update and recovery as well as for identifyiong Bluetooth dongle for ota update (multiple -p arguments allowed)")]
        [NumberStyle(NumberStyles.HexNumber)]
        [RequireSet(DeviceIdentifierSet)]
        public int[] InitialProductIds { get; set; }

        /// <summary>
        /// Cache behind ProductIds; stays null until the first read.
        /// </summary>
        private List<int> productIds;

        public List<int> ProductIds
        {
            // The copy is made once, so later changes to InitialProductIds are not seen;
            // InitialProductIds must be non-null at the first read, as the List constructor
            // rejects a null collection.
            get { return productIds ?? (productIds = new List<int>(InitialProductIds)); }
        }

        [Parameter(new [] { "dfupid" }, Description = "Firmware update mode PID of connected USB device. Used for automated test when normal mode PID might not be known")]
        [NumberStyle(NumberStyles.HexNumber)]
        [RequireSet(DeviceIdentifierSet)]
        [Hidden]
        public int[] DfuProductIds { get; set; }

        [Parameter(new[] { "esn" }, Description = "Electronic serial number of the device. The preferred way of uniquely identifying a device connected to the system")]
        [RequireSet(DeviceIdentifierSet)]
        public string SerialNumber { get; set; }
    }
}
