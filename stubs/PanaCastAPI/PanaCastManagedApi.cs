// Stand-in for Altia's PanaCast SDK (the managed wrapper of its native library): the cameras are the AltiaSystems
// devices (vid 11155) of the simulated-hardware file, found by their USB serial number. A camera keeps its
// firmwareVersion there, refuses images while busy, and after taking an image it reboots: it is not found until
// rebootingUntil (rebootSeconds after the image, default 2) and then answers the version the image carried.
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;
using SimulatedHardware;

namespace PanaCastAPI
{
    /// <summary>
    /// Reads the firmware version of PanaCast cameras and updates their firmware.
    /// </summary>
    public class PanaCastManagedApi : IDisposable
    {
        private const int AltiaSystemsVendorId = 11155;
        private const double DefaultRebootSeconds = 2;
        private const int ChunkSize = 4096;

        /// <summary>
        /// The firmware version the camera runs, 'major.minor.build'.
        /// </summary>
        /// <exception cref="DeviceNotFoundManagedException">No such camera is attached (or it is rebooting).</exception>
        public string GetFirmwareVersion(string serialNumber)
        {
            return SimulatedHardwareFile.Edit(devices => (string)FindCamera(devices, serialNumber)["firmwareVersion"]);
        }

        /// <summary>
        /// Sends the image of a firmware zip (its <c>image.bin</c>) to the camera, reporting the percentage sent;
        /// the camera then reboots on the new firmware.
        /// </summary>
        public void UpgradeFirmware(string serialNumber, string firmwareFile, Action<int> progress)
        {
            if (!File.Exists(firmwareFile))
            {
                throw new ImageFileNotFoundManagedException($"Image file not found: '{firmwareFile}'");
            }

            var image = ReadImage(firmwareFile);
            var header = Encoding.ASCII.GetString(image.TakeWhile(b => b != '\n').ToArray()).Split(' ');
            if (header.Length != 3 || header[0] != "GNFW" || !int.TryParse(header[1], out var productId)
                || !Version.TryParse(header[2], out var version))
            {
                throw new InvalidImageFileManagedException($"'{firmwareFile}' holds no PanaCast image");
            }

            SimulatedHardwareFile.Edit(devices => CheckCanTake(FindCamera(devices, serialNumber), productId));

            var headerLength = Array.IndexOf(image, (byte)'\n') + 1;
            var payloadLength = image.Length - headerLength;
            for (var sent = ChunkSize; sent < payloadLength; sent += ChunkSize)
            {
                progress(sent * 100 / payloadLength);
            }

            progress(100);

            SimulatedHardwareFile.Edit(devices =>
            {
                var camera = FindCamera(devices, serialNumber);
                var rebootSeconds = (double?)camera["rebootSeconds"] ?? DefaultRebootSeconds;
                camera["firmwareVersion"] = version.ToString();
                camera["rebootingUntil"] = DateTimeOffset.UtcNow.AddSeconds(rebootSeconds).ToString("O");
                return camera;
            });
        }

        /// <summary>
        /// The native SDK releases its device handles here; the stand-in holds none.
        /// </summary>
        public void Dispose()
        {
        }

        private static JsonNode FindCamera(JsonArray devices, string serialNumber)
        {
            var camera = devices.FirstOrDefault(d => (int?)d["vid"] == AltiaSystemsVendorId && (string)d["serialNumber"] == serialNumber);
            if (camera == null || IsRebooting(camera))
            {
                throw new DeviceNotFoundManagedException($"No PanaCast camera with serial number '{serialNumber}'");
            }

            return camera;
        }

        private static bool IsRebooting(JsonNode camera)
        {
            return DateTimeOffset.TryParse((string)camera["rebootingUntil"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var until)
                && until > DateTimeOffset.UtcNow;
        }

        private static JsonNode CheckCanTake(JsonNode camera, int productId)
        {
            if ((bool?)camera["busy"] == true)
            {
                throw new DeviceBusyManagedException($"The camera '{(string)camera["serialNumber"]}' is busy");
            }

            if ((int)camera["pid"] != productId)
            {
                throw new InvalidImageFileManagedException($"The image is for product {productId}, not {(int)camera["pid"]}");
            }

            return camera;
        }

        private static byte[] ReadImage(string firmwareFile)
        {
            try
            {
                using var zip = ZipFile.OpenRead(firmwareFile);
                using var image = new MemoryStream();
                using var entry = zip.GetEntry("image.bin")?.Open()
                    ?? throw new InvalidImageFileManagedException($"'{firmwareFile}' holds no image.bin");
                entry.CopyTo(image);
                return image.ToArray();
            }
            catch (InvalidDataException exception)
            {
                throw new InvalidImageFileManagedException($"'{firmwareFile}' is no firmware zip: {exception.Message}");
            }
        }
    }
}
