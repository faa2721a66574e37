using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade
{
    /// <summary>
    /// A firmware zip: <c>buildvector.xml</c> (the target product, the version and the languages and regions it
    /// holds) and <c>image.bin</c> (the image sent to the device; its first line is <c>GNFW &lt;productId&gt; &lt;version&gt;</c>).
    /// </summary>
    internal class FirmwareFile
    {
        private FirmwareFile(XElement buildVector, byte[] image)
        {
            this.ProductId = new ProductId(int.Parse(buildVector.Attribute("ProductId")!.Value));
            this.Version = FirmwareVersion.Parse(buildVector.Attribute("Version")!.Value);
            this.Languages = Numbers(buildVector, "Languages");
            this.Regions = Numbers(buildVector, "Regions");
            this.TuneRegions = Numbers(buildVector, "TuneRegions");
            this.Image = image;
        }

        public ProductId ProductId { get; }
        public FirmwareVersion Version { get; }
        public int[] Languages { get; }
        public int[] Regions { get; }
        public int[] TuneRegions { get; }
        public byte[] Image { get; }

        /// <exception cref="InvalidBuildVectorException">The file is no firmware zip with a readable build vector.</exception>
        public static FirmwareFile Read(string zipFilename)
        {
            try
            {
                using var zip = ZipFile.OpenRead(zipFilename);
                var buildVector = XDocument.Load(zip.GetEntry("buildvector.xml")!.Open()).Root!;
                using var image = new MemoryStream();
                zip.GetEntry("image.bin")?.Open().CopyTo(image);
                var file = new FirmwareFile(buildVector, image.ToArray());
                if (file.Version.IsUnknown)
                {
                    throw new FormatException("The build vector has no valid version");
                }

                return file;
            }
            catch (Exception e) when (e is IOException or InvalidDataException or NullReferenceException or FormatException or System.Xml.XmlException)
            {
                throw new InvalidBuildVectorException($"'{zipFilename}' holds no valid build vector: {e.Message}");
            }
        }

        /// <summary>
        /// The firmware version an image carries in its header line.
        /// </summary>
        public static FirmwareVersion ImageVersion(byte[] image)
        {
            var header = Encoding.ASCII.GetString(image.TakeWhile(b => b != '\n').ToArray()).Split(' ');
            return header.Length == 3 && header[0] == "GNFW" ? FirmwareVersion.Parse(header[2]) : FirmwareVersion.Unknown;
        }

        private static int[] Numbers(XElement element, string name) =>
            (element.Attribute(name)?.Value ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
    }
}
