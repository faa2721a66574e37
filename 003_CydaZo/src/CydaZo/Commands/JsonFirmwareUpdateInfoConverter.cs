/*
 * Turns a JSON list of firmware updater configurations into a DeviceInfo XML file in a temporary
 * folder and removes that file afterwards. ConvertJsonConfigurationToXml reads and filters the
 * JSON, sorts the entries, serializes them, writes the XML and remembers its path. Cleanup uses
 * that remembered path, so it does nothing unless a conversion ran on the same instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using DeviceInfoXmlFormatter;
using GNAudio.CommandLineParser;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;

namespace CydaZo.Commands
{
    internal class JsonFirmwareUpdateInfoConverter : IJsonFirmwareUpdateInfoConverter
    {
        /// <summary>
        /// Set by ConvertJsonConfigurationToXml and read by Cleanup; a second conversion overwrites
        /// it, so only the latest file is cleaned up.
        /// </summary>
        private string xmlFullPath;

        public bool IsJsonConfiguration(SaveDeviceFirmwareUpdateInfoCommandSettings settings)
        {
            // The extension is lowered before comparing, so "devices.JSON" counts as JSON while
            // "devices.xml" does not.
            return Path.GetExtension(settings.DeviceInfoFilename).ToLower() == ".json";
        }

        public string ConvertJsonConfigurationToXml(SaveDeviceFirmwareUpdateInfoCommandSettings settings)
        {
            var windowsConfigurations = GetWindowsConfigurationFromJson(settings.DeviceInfoFilename);
            // Sorting by name, then vendor, product and product type gives the same XML order for
            // the same entries, whatever order the JSON lists them in.
            var xml = DeviceInfoXmlFormatter.DeviceInfoXmlFormatter.SerializeToXml(
                new FenlarioDeviceFirmwareUpdateInfo
                {
                    Configurations = windowsConfigurations
                        .OrderBy(c => c.Name)
                        .ThenBy(c => c.VendorId)
                        .ThenBy(c => c.ProductId)
                        .ThenBy(c => c.ProductTypeId)
                        .ToList()
                });

            // For "cfg/devices.json" the result is the temp folder, then "FenlarioTempFiles", then
            // "devices.xml", so only the file name of the input is kept.
            xmlFullPath = GetTempFullPath(Path.ChangeExtension(settings.DeviceInfoFilename, ".xml"));
            var directoryName = Path.GetDirectoryName(xmlFullPath);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            File.WriteAllText(xmlFullPath, xml);
            return xmlFullPath;
        }

        public void Cleanup()
        {
            if (string.IsNullOrEmpty(xmlFullPath) || !File.Exists(xmlFullPath))
            {
                return;
            }

            var directoryName = Path.GetDirectoryName(xmlFullPath);
            File.Delete(xmlFullPath);

            // The shared temp folder is removed only once it has no files left, so other converted
            // files in it are kept.
            if (!Directory.EnumerateFiles(directoryName).Any())
            {
                Directory.Delete(directoryName);
            }
        }

        private IEnumerable<FirmwareUpdaterConfiguration> GetWindowsConfigurationFromJson(string filename)
        {
            // Entries without a Windows minimum updater version are dropped before serialization
            // and never reach the XML.
            return JsonSerializer.Deserialize<IReadOnlyList<FirmwareUpdaterConfiguration>>(File.ReadAllText(filename))
                .Where(c => !string.IsNullOrEmpty(c.MinimumFirmwareUpdaterAppVersionWindows));
        }

        private string GetTempFullPath(string filename)
        {
            return Path.Combine(Path.GetTempPath(), "FenlarioTempFiles", Path.ChangeExtension(Path.GetFileName(filename), ".xml"));
        }
    }
}
