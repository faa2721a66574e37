/*
 * Reads DeviceInfo XML files with one shared XmlSerializer and turns each Device element into a
 * Device. The files are merged in the order given. Reading stops at the first file that is
 * missing, cannot be deserialized, or has an entry without a Name or a positive ProductId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    public class DeviceInfoParser : IDeviceInfoParser
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(FenlarioDeviceFirmwareUpdateInfo));

        public IDeviceFwuInfoRepository LoadFrom(IEnumerable<string> filenames)
        {
            var devices = new List<Device>();
            foreach (var filename in filenames)
            {
                foreach (var device in Read(filename))
                {
                    // Replacing removes the earlier device and appends the new one, so it moves to
                    // the end of the list. Duplicates within a single file go through the same
                    // step, and the last one stays.
                    devices.RemoveAll(d => d.ProductId == device.ProductId);
                    devices.Add(device);
                }
            }

            return new DeviceFwuInfoRepository(devices);
        }

        private static IEnumerable<Device> Read(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new DeviceInfoNotFoundException(filename);
            }

            FenlarioDeviceFirmwareUpdateInfo deviceInfo;
            try
            {
                using (var stream = File.OpenRead(filename))
                {
                    deviceInfo = (FenlarioDeviceFirmwareUpdateInfo)Serializer.Deserialize(stream);
                }
            }
            catch (InvalidOperationException exception)
            {
                // XmlSerializer reports malformed or mismatched XML as an
                // InvalidOperationException. Its inner exception's message is shown when there is
                // one.
                throw new DeviceInfoFormatException($"'{filename}' is not a DeviceInfo file: {exception.InnerException?.Message ?? exception.Message}", exception);
            }

            // Checked before any Device is built, so one bad entry rejects the whole file. A
            // ProductId attribute that is absent deserializes as 0 and fails here.
            if (deviceInfo.Configurations.Any(c => string.IsNullOrWhiteSpace(c.Name) || c.ProductId <= 0))
            {
                throw new DeviceInfoFormatException($"Every Device in '{filename}' needs a Name and a ProductId.", null);
            }

            return deviceInfo.Configurations.Select(c => new Device(c)).ToList();
        }
    }
}
