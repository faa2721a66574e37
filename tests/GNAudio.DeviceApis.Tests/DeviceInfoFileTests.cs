/*
 * Tests the device-info XML files used for firmware update. JSON configurations are serialized to
 * DeviceInfo.xml and parsed back, while broken or absent files raise their own exceptions. The
 * store copies added files into its folder and clears them, the loader merges the default file
 * with added ones, and a constraint file sets a minimum firmware version per product. The class
 * provides both configuration interfaces itself, pointing them into a temporary folder that
 * Dispose deletes with everything under it.
 */
using System.Text.Json;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Constraints;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo;
using GNAudio.DeviceApis.UsbDeviceInformation;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;
using Xunit;

namespace GNAudio.DeviceApis.Tests;

public sealed class DeviceInfoFileTests : IDisposable, IDeviceInfoConfiguration, IFirmwareUpdateInfoSettings
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own temporary folder.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory("deviceapis-").FullName;

    public string DeviceInfoXmlFilename => Path.Combine(this.folder, "DeviceInfo.xml");
    public string FirmwareUpdateInfoPath => Path.Combine(this.folder, "store");

    public void Dispose() => Directory.Delete(this.folder, true);

    [Fact]
    public void JsonDevicesAreWrittenAsDeviceInfoXmlAndReadBack()
    {
        // JSON numbers are decimal: ProductId 9309 is 0x245D, FirmwareUpdateModeProductId 2422 is
        // 0x0976, and VendorId 2830 is 0x0B0E.
        var json = """[{ "Name": "Link 370", "ProductId": 9309, "FirmwareUpdateModeProductId": 2422, "Protocol": 3,""" +
                   """ "AlternativeProtocols": [5, 6], "IsDongle": true, "VendorId": 2830 }]""";
        var xml = DeviceInfoXmlFormatter.DeviceInfoXmlFormatter.SerializeToXml(new FenlarioDeviceFirmwareUpdateInfo
        {
            Configurations = JsonSerializer.Deserialize<List<FirmwareUpdaterConfiguration>>(json)
        });
        File.WriteAllText(this.DeviceInfoXmlFilename, xml);

        var device = Assert.Single(new DeviceInfoParser().LoadFrom(new[] { this.DeviceInfoXmlFilename }));

        Assert.StartsWith("<DeviceInfo>", xml);
        Assert.Equal(("Link 370", 0x245D, 0x0976), (device.Name, device.ProductId.Value, device.FirmwareUpdateModeProductId.Value));
        // Prepend puts the main protocol first, so the ids read 3, 5, 6.
        Assert.Equal(new[] { 3, 5, 6 }, device.AlternativeProtocols.Prepend(device.Protocol).Select(p => (int)p.Id));
        // HasRecoveryMode and HasHub come out false because the JSON sets neither.
        Assert.Equal((false, true, false), (device.HasRecoveryMode, device.IsDongle, device.HasHub));
    }

    [Fact]
    public void ABrokenOrMissingFileIsRefused()
    {
        // A device entry without a product id and a cut-off document are both format errors, while
        // a path that does not exist is a not-found error.
        File.WriteAllText(this.DeviceInfoXmlFilename, "<DeviceInfo><Device Name=\"No PID\" /></DeviceInfo>");
        var broken = Path.Combine(this.folder, "broken.xml");
        File.WriteAllText(broken, "<DeviceInfo><Device");

        Assert.Throws<DeviceInfoFormatException>(() => new DeviceInfoParser().LoadFrom(new[] { this.DeviceInfoXmlFilename }));
        Assert.Throws<DeviceInfoFormatException>(() => new DeviceInfoParser().LoadFrom(new[] { broken }));
        Assert.Throws<DeviceInfoNotFoundException>(() => new DeviceInfoParser().LoadFrom(new[] { Path.Combine(this.folder, "missing.xml") }));
    }

    [Fact]
    public void TheStoreCopiesAddedFilesAndClearDeletesThem()
    {
        var store = new AppDataDeviceInfoStore(this);
        WriteDeviceInfo(this.DeviceInfoXmlFilename, ("A", 1));

        // Adding the same file twice leaves a single copy, under the source's file name, so the
        // first Clear deletes one file and the second finds none.
        store.AddDeviceFwuInfoFile(this.DeviceInfoXmlFilename);
        store.AddDeviceFwuInfoFile(this.DeviceInfoXmlFilename);

        Assert.True(File.Exists(Path.Combine(this.FirmwareUpdateInfoPath, "DeviceInfo.xml")));
        Assert.Equal(1, store.Clear().DeletedFiles);
        Assert.Equal(0, store.Clear().DeletedFiles);
    }

    [Fact]
    public void TheLoaderReadsTheXFileAndThenTheAddedFiles()
    {
        var added = Path.Combine(this.folder, "added.xml");
        WriteDeviceInfo(this.DeviceInfoXmlFilename, ("A", 1), ("B", 2));
        WriteDeviceInfo(added, ("B new", 2), ("C", 3));
        // The loader reads DeviceInfoXmlFilename first and the added file after it. "B new" takes
        // B's place because both share product id 2, giving A, B new, C.
        new AppDataDeviceInfoStore(this).AddDeviceFwuInfoFile(added);

        var devices = new DeviceFwuInfoLoader(this, this, new DeviceInfoParser()).LoadDefaultDeviceFwuInfo();

        Assert.Equal(new[] { "A", "B new", "C" }, devices.Select(d => d.Name));
    }

    [Fact]
    public void AConstraintFileSetsTheLowestFirmwareVersionPerProduct()
    {
        var path = Path.Combine(this.folder, "FwVersionConstraints.xml");
        File.WriteAllText(path, """<FwVersionConstraints><Constraint ProductId="9309" MinimumVersion="1.16.0" /></FwVersionConstraints>""");
        var service = new FirmwareConstraintsService();

        var constraints = service.LoadConstraintsFromFile(path);

        // 1.16.0 meets the minimum exactly and 1.15.9 falls below it. Product 4369 has no
        // constraint, so any version passes, and with a null path every version passes.
        Assert.True(constraints.IsAllowed(new ProductId(9309), FirmwareVersion.Parse("1.16.0")));
        Assert.False(constraints.IsAllowed(new ProductId(9309), FirmwareVersion.Parse("1.15.9")));
        Assert.True(constraints.IsAllowed(new ProductId(4369), FirmwareVersion.Parse("0.1.0")));
        Assert.True(service.LoadConstraintsFromFile(null).IsAllowed(new ProductId(9309), FirmwareVersion.Parse("0.1.0")));
    }

    /// <summary>
    /// Writes a DeviceInfo XML holding only a name and a product id per device, using the same
    /// formatter the first test checks.
    /// </summary>
    private static void WriteDeviceInfo(string path, params (string Name, int ProductId)[] devices)
    {
        File.WriteAllText(path, DeviceInfoXmlFormatter.DeviceInfoXmlFormatter.SerializeToXml(new FenlarioDeviceFirmwareUpdateInfo
        {
            Configurations = devices.Select(d => new FirmwareUpdaterConfiguration { Name = d.Name, ProductId = d.ProductId }).ToList()
        }));
    }
}
