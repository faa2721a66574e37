using System.Collections.Generic;
using System.Xml.Serialization;

namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    /// <summary>
    /// The content of a DeviceInfo.xml file: a 'DeviceInfo' root with one 'Device' element per device.
    /// </summary>
    [XmlRoot("DeviceInfo")]
    public class FenlarioDeviceFirmwareUpdateInfo
    {
        /// <summary>
        /// The 'Device' elements sit directly under the root; with none, the initializer leaves an
        /// empty list.
        /// </summary>
        [XmlElement("Device")]
        public List<FirmwareUpdaterConfiguration> Configurations { get; set; } = new List<FirmwareUpdaterConfiguration>();
    }
}
