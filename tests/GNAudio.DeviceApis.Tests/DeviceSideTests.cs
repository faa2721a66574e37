/*
 * Drives the firmware-update APIs end to end against devices described in a hardware JSON file.
 * Start copies the base file into a per-test temp folder, lets a test edit it, points the SDK at
 * it with StandIn.Configure and builds the service container that Attached and every factory
 * lookup need, so each test calls it first. The class is its own IProgressMonitor, so updates
 * started with UpdateFirmware(this) append their states to progress.
 */
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using GNAudio.DeviceApis.FirmwareUpdate;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Devices;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.DeviceApis.FirmwareUpdate.Preconditions;
using GNAudio.DeviceApis.GnProtocol;
using GNAudio.DeviceApis.GnProtocol.UsbHid;
using GNAudio.DeviceApis.UsbDeviceInformation;
using GNAudio.DeviceApis.UsbDeviceScanning;
using GNAudio.FirmwareUpdate.DeviceFirmwareUpdateInfo;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GNAudio.DeviceApis.Tests;

/// <summary>
/// The device side of GNAudio.DeviceApis, over the Fenlario SDK, on the Device Connector stand-in's
/// firmware-update sample devices.
/// </summary>
[Collection(nameof(StandIn))]
public sealed class DeviceSideTests : IDisposable, IProgressMonitor
{
    /// <summary>
    /// Maps each product id to the id the device uses in firmware-update mode. The tests rely on
    /// 9319 mapping to 9320, on 9317/9318 being the over-the-air entry, and on HasRecoveryMode
    /// making 2364 recoverable.
    /// </summary>
    private const string DeviceInfo = """
        <DeviceInfo>
          <Device Name="Evolve 75" ProductId="9319" FirmwareUpdateModeProductId="9320" Protocol="1" />
          <Device Name="Link 370" ProductId="9309" FirmwareUpdateModeProductId="2422" Protocol="1" IsDongle="true" />
          <Device Name="Evolve 75 (over the air)" ProductId="9317" FirmwareUpdateModeProductId="9318" Protocol="2" />
          <Device Name="Supreme" ProductId="2363" FirmwareUpdateModeProductId="2364" Protocol="1" HasRecoveryMode="true" />
        </DeviceInfo>
        """;

    /// <summary>
    /// xUnit builds a new instance per test, so every test gets its own folder, which Dispose
    /// removes recursively.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory("device-side-").FullName;
    private readonly List<ProgressState> progress = new();
    private ServiceProvider provider;

    public void ProgressChanged(int percentage, ProgressState state) => this.progress.Add(state);

    public void Dispose()
    {
        this.provider?.Dispose();
        Directory.Delete(this.folder, true);
    }

    /// <summary>
    /// The edited file is written and Configure is called before the container is built, so the
    /// first scan already sees the edit. A null edit keeps the base file unchanged.
    /// </summary>
    private IDeviceFactory Start(Action<JsonArray> edit = null)
    {
        var hardware = Path.Combine(this.folder, "hardware.json");
        var file = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "firmware-update-hardware.json")))!;
        edit?.Invoke(file["devices"]!.AsArray());
        File.WriteAllText(hardware, file.ToJsonString());
        StandIn.Configure(hardware);
        File.WriteAllText(Path.Combine(this.folder, "DeviceInfo.xml"), DeviceInfo);

        this.provider = new ServiceCollection()
            .AddUsbDeviceScanner(VendorId.Fenlario)
            .AddFirmwareUpdate()
            .AddGnHid()
            .AddSingleton<IDeviceFwuInfoRepository>(new DeviceInfoParser().LoadFrom(new[] { Path.Combine(this.folder, "DeviceInfo.xml") }))
            .AddSingleton<IDeviceFactory, DeviceFactory>()
            .BuildServiceProvider();
        return this.provider.GetRequiredService<IDeviceFactory>();
    }

    /// <summary>
    /// Single throws when no attached device, or more than one, has the product id, so a missing
    /// device fails the test at the lookup.
    /// </summary>
    private UsbHidDeviceInfo Attached(int productId) =>
        this.provider.GetRequiredService<IUsbDeviceInfoService>().GetAttachedHidDevices(new[] { VendorId.Fenlario })
            .Single(d => d.ProductId.Value == productId);

    private string Firmware(int productId, string version)
    {
        // File.Delete runs first because ZipArchiveMode.Create opens the path as a new file and
        // throws if it exists. BuildVectorForAnotherDeviceOrLanguageIsRefused builds
        // firmware-9319-2.0.0.zip twice. File.Delete ignores a missing file.
        var path = Path.Combine(this.folder, $"firmware-{productId}-{version}.zip");
        File.Delete(path);
        using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
        // The writer is closed in its own block because an archive in Create mode allows only one
        // open entry stream. Creating image.bin while buildvector.xml is still open would throw.
        using (var writer = new StreamWriter(zip.CreateEntry("buildvector.xml").Open()))
        {
            writer.Write($"""<BuildVector ProductId="{productId}" Version="{version}" Languages="1033" Regions="7" TuneRegions="1" />""");
        }

        // The using declarations dispose image and then zip when the method returns, so the
        // archive is complete on disk before the caller opens the path.
        using var image = zip.CreateEntry("image.bin").Open();
        image.Write(Encoding.ASCII.GetBytes($"GNFW {productId} {version}\n" + new string('x', 300)));
        return path;
    }

    [Fact]
    public void ScansTheAttachedDevicesOfTheVendor()
    {
        this.Start();

        var devices = this.provider.GetRequiredService<IUsbDeviceInfoService>().GetAttachedHidDevices(new[] { VendorId.Fenlario }).ToList();

        // The base hardware file is expected to attach five HID devices of this vendor.
        Assert.Equal(5, devices.Count);
        var evolve = devices.Single(d => d.ProductId.Value == 9319);
        // The instance id carries PID_2467, which is 9319 in hex. The serial here is the USB one,
        // unlike the GNP serial read in the next test.
        Assert.Equal(("Fenlario Evolve 75", "000011112222", @"USB\VID_0B0E&PID_2467\000011112222", true),
            (evolve.Name, evolve.SerialNumber.Value, evolve.DeviceInstanceId.Value, evolve.IsGnProtocolSupported));
        Assert.Contains(devices, d => d.ProductId.Value == 2364); // the Supreme, attached in firmware-update mode
    }

    [Fact]
    public void ReadsOverGnpAndTurnsANackIntoGnpNackException()
    {
        var device = this.Start().CreateFwuDevice(this.Attached(9319));

        // Over GNP, the primary address reports a serial that differs from the USB serial
        // 000011112222 seen by the scanner.
        Assert.Equal("123456789ABC", device.GetSerialNumber((int)device.PrimaryGnpAddress).Value);
        Assert.Equal("1.9.0", device.FirmwareVersion.ToString());
        Assert.Equal(9320, device.GetDfuPid(Address.HS1).Value);
        Assert.False(device.IsBusy());
        Assert.Throws<GnpNackException>(() => device.GetProductId(Address.DESK_HUB));
    }

    [Fact]
    public void UsbUpdateBringsTheDeviceBackOnTheNewFirmware()
    {
        var factory = this.Start();
        var device = factory.CreateFwuDevice(this.Attached(9319));

        this.provider.GetRequiredService<IFirmwareUpdaterFactory>()
            .GetFirmwareUpdater(device, this.Firmware(9319, "2.0.0"), FirmwareUpdateProtocolId.UsbGnp)
            .UpdateFirmware(this);

        Assert.Equal(ProgressState.Starting, this.progress.First());
        Assert.Contains(ProgressState.UpdateInProgress, this.progress);
        Assert.Equal(ProgressState.Finished, this.progress.Last());
        // A fresh scan is used to read the version the re-attached device reports. The raw
        // hardware file is then checked for the version written back into it.
        Assert.Equal("2.0.0", factory.CreateFwuDevice(this.Attached(9319)).FirmwareVersion.ToString());
        Assert.Contains("\"firmwareVersion\": \"2.0.0\"", File.ReadAllText(Path.Combine(this.folder, "hardware.json")));
        Assert.Throws<UnknownFirmwareUpdateProtocolException>(() =>
            this.provider.GetRequiredService<IFirmwareUpdaterFactory>().GetFirmwareUpdater(device, "any.zip", FirmwareUpdateProtocolId.OverTheAir));
    }

    [Fact]
    public void OverTheAirUpdateReachesTheHeadsetBehindTheDongle()
    {
        var factory = this.Start();
        var dongle = factory.CreateFwuDevice(this.Attached(9309));
        // The headset is identified by the DFU product id that the dongle reports for address HS1,
        // which DeviceInfo resolves to the over-the-air entry.
        var headset = factory.CreateOtaDevice(dongle.GetDfuPid(Address.HS1));

        this.provider.GetRequiredService<IFirmwareUpdaterFactory>()
            .GetOverTheAirFirmwareUpdater(dongle, this.Firmware(9317, "2.1.0"), headset, headset.FirmwareUpdateProtocolId)
            .UpdateFirmware(this);

        Assert.Equal("Evolve 75 (over the air)", headset.Name);
        Assert.Equal("2.1.0", dongle.GetFirmwareVersion((int)Address.HS1).ToString());
    }

    [Fact]
    public void DeviceInRecoveryModeIsUpdatedBackToNormalMode()
    {
        var factory = this.Start();
        var attached = this.Attached(2364);
        // 2364 is the firmware-update-mode id of 2363 and is reported as recoverable but not
        // updatable, hence CreateRecoverableDevice.
        Assert.True(factory.IsKnownDevice(attached, out var updatable, out var recoverable));
        Assert.Equal((false, true), (updatable, recoverable));

        this.provider.GetRequiredService<IFirmwareUpdaterFactory>()
            .GetFirmwareUpdater(factory.CreateRecoverableDevice(attached), this.Firmware(2363, "4.29.0"), FirmwareUpdateProtocolId.UsbGnp)
            .UpdateFirmware(this);

        Assert.Equal("4.29.0", factory.CreateFwuDevice(this.Attached(2363)).FirmwareVersion.ToString());
    }

    [Fact]
    public void BuildVectorForAnotherDeviceOrLanguageIsRefused()
    {
        var device = new UsbUpdatableDevice(this.Start().CreateFwuDevice(this.Attached(9319)));
        var validator = new BuildVectorValidator();

        // A package built for 9309 fails the target check for a 9319 device, even with zero
        // language, region and tune region.
        Assert.Throws<TargetMismatchException>(() => validator.ValidateBuildVectorFile(null, this.Firmware(9309, "2.0.0"), device, 0, 0, 0));
        Assert.Throws<LanguageNotFoundInBuildVectorException>(() => validator.ValidateBuildVectorFile(null, this.Firmware(9319, "2.0.0"), device, 0x0407, 0, 0));
        // 0x0409 equals the 1033 in Languages, and 7 and 1 match Regions and TuneRegions, so
        // validation passes and returns the build vector's version. 0x0407 is not listed, hence
        // the exception above.
        Assert.Equal("2.0.0", validator.ValidateBuildVectorFile(null, this.Firmware(9319, "2.0.0"), device, 0x0409, 7, 1).ToString());
    }

    [Fact]
    public void PreconditionsReportLowBatteryAndAnUndockedHeadset()
    {
        // Sets battery to 10 on the second node of the second device in the hardware file before
        // the file is written.
        var factory = this.Start(devices => devices[1]!["nodes"]![1]!["battery"] = 10);
        var checkers = this.provider.GetRequiredService<IProtocolPreconditionCheckerFactory>();
        var dongle = factory.CreateFwuDevice(this.Attached(9309));

        var ota = checkers.CreateOtaPreconditionChecker(dongle, factory.CreateOtaDevice(new ProductId(9318))).CheckFirmwareUpdatePreconditions();
        var usb = checkers.CreateUsbPreconditionChecker(factory.CreateFwuDevice(this.Attached(9319)), FirmwareUpdateProtocolId.OverTheAir)
            .CheckFirmwareUpdatePreconditions();

        Assert.Equal(new[] { PreconditionStatusCode.BatteryTooLowForUpdate }, ota.MissingPreconditions);
        Assert.Equal(new[] { PreconditionStatusCode.ProtocolNotSupported }, usb.MissingPreconditions);
    }
}
