/*
 * Loads minimum firmware versions per product from an XML file into FirmwareVersionConstraints,
 * keyed by ProductId built from the decimal attribute and parsed from the MinimumVersion text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Constraints
{
    /// <summary>
    /// Reads FwVersionConstraints.xml: a 'FwVersionConstraints' root with
    /// 'Constraint' elements, each with the attributes ProductId (decimal) and MinimumVersion.
    /// </summary>
    public class FirmwareConstraintsService : IFirmwareConstraintsService
    {
        public FirmwareVersionConstraints LoadConstraintsFromFile(string path)
        {
            // No file gives empty constraints, under which IsAllowed accepts every version.
            if (path == null)
            {
                return new FirmwareVersionConstraints(new Dictionary<ProductId, FirmwareVersion>());
            }

            // A Constraint without a ProductId attribute makes the int conversion throw.
            return new FirmwareVersionConstraints(XDocument.Load(path).Root.Elements("Constraint").ToDictionary(
                c => new ProductId((int)c.Attribute("ProductId")),
                c => FirmwareVersion.Parse((string)c.Attribute("MinimumVersion"))));
        }
    }
}
