/*
 * Tests the PanaCast firmware updater and the PS-key serial-number call against a hardware JSON
 * file written per test. WriteHardware wraps the given device objects in a devices array and calls
 * StandIn.Configure, and each test calls it before creating any API object. WriteFirmware builds a
 * zip whose header line names a product id and version. Progress reports arrive with their
 * percentages through the explicit IProgressMonitor implementation.
 */
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;
using BluecorePsKeyApi;
using GNAudio.DeviceApis.FirmwareUpdate.Facade;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.PanaCast;
using GNAudio.DeviceApis.PanaCast;
using GNAudio.DeviceApis.UsbDeviceInformation;
using Microsoft.Extensions.Logging.Abstractions;
using PanaCastAPI;
using Xunit;

namespace GNAudio.DeviceApis.Tests;

/// <summary>
/// The PanaCastAPI and BluecorePsKeyApi stand-ins on a simulated-hardware file that fenlario.config.json points at.
/// </summary>
[Collection(nameof(StandIn))]
public sealed class PanaCastAndPsKeyTests : IDisposable, IProgressMonitor
{
    /// <summary>
    /// 0x3012 is 12306, the pid that the hardware JSON gives the camera.
    /// </summary>
    private const int CameraPid = 0x3012;
    private static readonly SerialNumber Camera = SerialNumber.Parse("PC-0042");
    private readonly string folder = Directory.CreateTempSubdirectory("panacast-").FullName;
    private readonly List<(int Percentage, ProgressState State)> progress = new();

    void IProgressMonitor.ProgressChanged(int percentage, ProgressState state) => this.progress.Add((percentage, state));

    public void Dispose() => Directory.Delete(this.folder, true);

    [Fact]
    public void APanaCastUpdateRebootsTheCameraOnTheNewFirmware()
    {
        // The camera takes 0.3 s to reboot, which with the checker's 0.1 s and 5 s settings lets
        // it come back in time.
        WriteHardware("""{ "vid": 11155, "pid": 12306, "name": "PanaCast", "serialNumber": "PC-0042", "firmwareVersion": "1.0.0", "rebootSeconds": 0.3 }""");
        var factory = new PanaCastApiFactory();
        using var updater = new PanaCastFwUpdater(NullLogger.Instance, factory,
            new PanaCastRebootChecker(factory, TimeSpan.FromSeconds(0.1), TimeSpan.FromSeconds(5)), this);

        // A package whose header names CameraPid + 1 is refused. That attempt is expected to leave
        // Failed at 0 percent as the second entry in progress.
        Assert.Throws<InvalidImageFileManagedException>(() => updater.UpdateFirmware(Camera, WriteFirmware(CameraPid + 1, "1.2.0")));
        updater.UpdateFirmware(Camera, WriteFirmware(CameraPid, "1.2.0"));

        Assert.Equal((0, ProgressState.Failed), this.progress[1]);
        Assert.Contains(this.progress, p => p.State == ProgressState.UpdateInProgress && p.Percentage is > 0 and < 100);
        Assert.Equal((100, ProgressState.Finished), this.progress[^1]);
        using var api = factory.CreateApi();
        Assert.Equal(new Version(1, 2, 0), api.GetFirmwareVersion(Camera.Value).FirmwareVersion);
    }

    [Fact]
    public void ACameraThatDoesNotComeBackTimesOut()
    {
        // A 60 s reboot outlasts the checker's 0.3 s limit, so the updater throws and its last
        // report is Failed at 100 percent.
        WriteHardware("""{ "vid": 11155, "pid": 12306, "name": "PanaCast", "serialNumber": "PC-0042", "firmwareVersion": "1.0.0", "rebootSeconds": 60 }""");
        var factory = new PanaCastApiFactory();
        using var updater = new PanaCastFwUpdater(NullLogger.Instance, factory,
            new PanaCastRebootChecker(factory, TimeSpan.FromSeconds(0.1), TimeSpan.FromSeconds(0.3)), this);

        Assert.Throws<RebootTimeoutException>(() => updater.UpdateFirmware(Camera, WriteFirmware(CameraPid, "1.2.0")));
        Assert.Equal((100, ProgressState.Failed), this.progress[^1]);
    }

    [Fact]
    public void PsKeyApiAppendsToTheSerialNumbersOfTheDeviceInFirmwareUpdateMode()
    {
        var camera = """{ "vid": 11155, "pid": 12306, "serialNumber": "PC-0042" }""";
        WriteHardware(camera, """{ "vid": 2830, "pid": 9201, "serialNumber": "USB-0001", "firmwareUpdateMode": true, "nodes": [ { "serialNumber": "HS-1" } ] }""");

        // The first call appends the text to the USB serial and the node serial of the device in
        // firmware-update mode, and clears that flag, so the second call finds no device.
        Assert.Equal(ReturnCode.Success, new PsKeyApi().UpdateSerialNumber("010402"));
        Assert.Equal(ReturnCode.NoDeviceFound, new PsKeyApi().UpdateSerialNumber("010402"));

        var devices = JsonNode.Parse(File.ReadAllText(Path.Combine(this.folder, "hardware.json")))!["devices"]!;
        Assert.Equal(("USB-0001010402", "HS-1010402", false),
            ((string)devices[1]!["serialNumber"]!, (string)devices[1]!["nodes"]![0]!["serialNumber"]!, (bool)devices[1]!["firmwareUpdateMode"]!));
        // The camera, which is not in firmware-update mode, must be left exactly as written.
        Assert.True(JsonNode.DeepEquals(JsonNode.Parse(camera), devices[0]));
    }

    /// <summary>
    /// The $$ raw string keeps single braces literal and interpolates only inside double braces.
    /// </summary>
    private void WriteHardware(params string[] devices)
    {
        File.WriteAllText(Path.Combine(this.folder, "hardware.json"), $$"""{ "devices": [ {{string.Join(", ", devices)}} ] }""");
        StandIn.Configure(Path.Combine(this.folder, "hardware.json"));
    }

    private string WriteFirmware(int productId, string version)
    {
        var filename = Path.Combine(this.folder, $"{productId}-{version}.zip");
        using var zip = ZipFile.Open(filename, ZipArchiveMode.Create);
        using var image = zip.CreateEntry("image.bin").Open();
        image.Write(Encoding.ASCII.GetBytes($"GNFW {productId} {version}\n"));
        image.Write(new byte[10000]);
        return filename;
    }
}
