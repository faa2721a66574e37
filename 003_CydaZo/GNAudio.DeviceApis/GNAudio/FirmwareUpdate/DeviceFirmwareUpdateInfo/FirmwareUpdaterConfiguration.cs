using System.ComponentModel;
using System.Xml.Serialization;

namespace GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo
{
    /// <summary>
    /// One device of a DeviceInfo.xml file (a 'Device' element) or of the JSON list '-addupdateinfo' accepts.
    /// PIDs and protocol ids are decimal numbers. VendorId, ProductTypeId and
    /// MinimumFirmwareUpdaterAppVersionWindows are read from JSON only.
    /// </summary>
    public class FirmwareUpdaterConfiguration
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Without the attribute this stays 0, which the parser rejects.
        /// </summary>
        [XmlAttribute]
        public int ProductId { get; set; }

        /// <summary>
        /// The PID in firmware update mode; 0 (the default) means the same as <see cref="ProductId"/>.
        /// </summary>
        [XmlAttribute, DefaultValue(0)]
        public int FirmwareUpdateModeProductId { get; set; }

        [XmlAttribute]
        public int Protocol { get; set; }

        /// <summary>
        /// An array attribute is read as space-separated numbers, e.g. AlternativeProtocols="1 2";
        /// without the attribute the property stays null.
        /// </summary>
        [XmlAttribute]
        public int[] AlternativeProtocols { get; set; }

        [XmlAttribute, DefaultValue(false)]
        public bool HasRecoveryMode { get; set; }

        [XmlAttribute, DefaultValue(false)]
        public bool IsDongle { get; set; }

        [XmlAttribute, DefaultValue(false)]
        public bool HasHub { get; set; }

        [XmlIgnore]
        public int VendorId { get; set; }

        [XmlIgnore]
        public int ProductTypeId { get; set; }

        [XmlIgnore]
        public string MinimumFirmwareUpdaterAppVersionWindows { get; set; }
    }
}
