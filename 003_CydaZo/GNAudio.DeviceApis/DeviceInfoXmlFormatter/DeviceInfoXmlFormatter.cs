/*
 * Serializes a FenlarioDeviceFirmwareUpdateInfo with XmlSerializer into an indented XML string
 * without an XML declaration.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;

namespace DeviceInfoXmlFormatter
{
    public static class DeviceInfoXmlFormatter
    {
        /// <summary>
        /// Writes the devices as a DeviceInfo.xml file that <see cref="DeviceInfoParser"/> reads.
        /// </summary>
        public static string SerializeToXml(FenlarioDeviceFirmwareUpdateInfo deviceInfo)
        {
            var namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps the serializer from adding xsi
            // and xsd namespace declarations to the root.
            namespaces.Add(string.Empty, string.Empty);

            var xml = new StringWriter();
            // The writer is disposed before ToString so its buffered output is flushed into the
            // StringWriter.
            using (var writer = XmlWriter.Create(xml, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                new XmlSerializer(typeof(FenlarioDeviceFirmwareUpdateInfo)).Serialize(writer, deviceInfo, namespaces);
            }

            return xml.ToString();
        }
    }
}
