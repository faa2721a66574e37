using System.Text.Json.Nodes;
using Xunit;

namespace CydaZo.Tests;

/// <summary>
/// Each command of CydaZo, run through Program.Main on the Device Connector stand-in's sample devices.
/// </summary>
[Collection(nameof(CydaZoRun))]
public sealed class ProgramTests : IDisposable
{
    /// <summary>
    /// These arguments select a single device by instance id; the precondition check and the update
    /// below both expect DeviceBusy for it.
    /// </summary>
    private const string Busy = @"-instanceid USB\VID_0B0E&PID_4001\00003D733C6F0F";
    /// <summary>
    /// Not readonly, because Restart swaps in a new run with edited hardware.
    /// </summary>
    private CydaZoRun cydaZo = new();

    public void Dispose() => this.cydaZo.Dispose();

    private static string Samples(string name) => Path.Combine(AppContext.BaseDirectory, "samples", name);

    /// <summary>
    /// The device index goes into the file's devices array and the node index into that device's
    /// nodes; node 0 is the default.
    /// </summary>
    private JsonNode Node(int device, int node = 0) =>
        JsonNode.Parse(File.ReadAllText(this.cydaZo.Hardware))!["devices"]![device]!["nodes"]![node]!;

    /// <summary>
    /// Disposing deletes the old temporary folder. The new CydaZoRun applies the edit to the sample
    /// devices, then writes both the hardware file and the config that points to it, all before the
    /// next Run.
    /// </summary>
    private void Restart(Action<JsonArray> edit)
    {
        this.cydaZo.Dispose();
        this.cydaZo = new CydaZoRun(edit);
    }

    [Fact]
    public void HelpAndVersion()
    {
        var (helpExit, help) = this.cydaZo.Run("-h");
        var (versionExit, version) = this.cydaZo.Run("-version");

        Assert.Equal((0, 0), (helpExit, versionExit));
        // The help text must contain this example command line word for word.
        Assert.Contains("-p 2465 -f Fenlario_Evolve_75-v2.0.0-default-vector.zip -esn 123456789ABC -l", help);
        Assert.Contains("Check if preconditions for performing a firmware update are satisfied.", help);
        Assert.Matches(@"\d+\.\d+", version);
    }

    [Fact]
    public void ListDevicesShowsTheShippedDeviceInfo()
    {
        var (exit, output) = this.cydaZo.Run("-listdevices");

        Assert.Equal(0, exit);
        // The expected count is nine lines, seven plus two; Trim removes the final newline so it
        // does not add an empty line.
        Assert.Equal(7 + 2, output.Trim().Split('\n').Length);
        Assert.Matches(@"Fenlario Engage Hub\s+1120\s+4384\s+UsbGnp", output);
        Assert.Matches(@"Fenlario Evolve 75 \(over the air\)\s+2465\s+9317\s+OverTheAir", output);
    }

    [Fact]
    public void ListAttachedDevicesExpandsDeviceGroups()
    {
        // The edit gives the second node of the second device a serial number before the run. The
        // rows below are name, vendor id, product id, instance id and version, with '-' in the
        // instance-id column for some rows.
        this.Restart(devices => devices[1]!["nodes"]![1]!["serialNumber"] = "123456789ABC");
        var (exit, output) = this.cydaZo.Run("-attached");

        Assert.Equal(0, exit);
        Assert.Matches(@"Fenlario Evolve 75\s+0B0E\s+2467\s+USB\\VID_0B0E&PID_2467\\000011112222\s+1\.9\.0", output);
        Assert.Matches(@"Fenlario Evolve 75\s+0B0E\s+2465\s+-\s+1\.9\.0", output);
        Assert.Matches(@"Engage Hub\s+0B0E\s+1120\s+-\s+1\.0\.0", output);
        Assert.Matches(@"Device in firmware update mode.\s+0B0E\s+093C", output);
        Assert.Matches(@"Fenlario PanaCast\s+2B93\s+0010", output);

        // With an empty devices array, the exit code is still 0 and the output is only this one
        // message.
        this.Restart(devices => devices.Clear());
        Assert.Equal((0, "No supported devices attached\n"), this.cydaZo.Run("-listattacheddevices"));
    }

    [Fact]
    public void MatchListsTheMatchingDevicesOrTheConflict()
    {
        Assert.Equal((0, " - Fenlario Link 370\n"), this.cydaZo.Run("-match -p 245D"));
        // LINK370-0001 is the Link 370's serial number, and that device has product id 245D, so
        // combining it with -p 2467 gives exit code 35.
        Assert.Equal((35, "Error: The provided device identification parameters are in conflict with each other.\n"),
            this.cydaZo.Run("-match -p 2467 -esn LINK370-0001"));
    }

    [Fact]
    public void FirmwareVersionOfTheHeadsetBehindTheDongle()
    {
        Assert.Equal((0, "1.9.0\n"), this.cydaZo.Run("-firmwareversion -p 2465"));
        // Product id 9999 matches no sample device.
        Assert.Equal(8, this.cydaZo.Run("-firmwareversion -p 9999").ExitCode); // NoMatchingDeviceAttached
    }

    [Fact]
    public void CheckVersionComparesWithTheDevice()
    {
        // The device has 1.9.0. Asking about 2.0.0 gives [Older] because the device is behind it,
        // 1.0.0 gives [Newer], and an equal version gives [OK].
        Assert.Equal((0, "[Older]: Device is on an older firmware version: 1.9.0\n"), this.cydaZo.Run("-checkversion 2.0.0 -p 2467"));
        Assert.StartsWith("[Newer]", this.cydaZo.Run("-checkversion 1.0.0 -p 2467").Output);
        Assert.StartsWith("[OK]", this.cydaZo.Run("-checkversion 1.9.0 -esn 123456789ABC").Output);
        Assert.Equal((3, "Invalid firmware version '2.x'\n"), this.cydaZo.Run("-checkversion 2.x -p 2467"));
    }

    [Fact]
    public void InfoAsTableOrJson()
    {
        var (tableExit, table) = this.cydaZo.Run("-info -p 245D");
        var (jsonExit, json) = this.cydaZo.Run("-info -p 2465 -format Json");

        Assert.Equal((0, 0), (tableExit, jsonExit));
        Assert.Matches(@"Fenlario Link 370\s+LINK370-0001\s+1\.16\.0\s+1", table);
        // The JSON output is parsed and written out again compactly, so only its content is
        // compared, not its whitespace.
        Assert.Equal("""[{"name":"Fenlario Evolve 75 (over the air)","serialNumber":"EVOLVE75-0002","firmwareVersion":"1.9.0","firmwareUpdateProtocolIds":[2]}]""",
            JsonNode.Parse(json)!.ToJsonString());
    }

    [Fact]
    public void AddUpdateInfoStoresTheDevicesAndClearRemovesThem()
    {
        // The added-info store sits in one folder that lasts for the whole test process, so
        // clearing it first lets the counts below start from zero.
        this.cydaZo.Run("-clearupdateinfo");

        Assert.Equal((0, "Added device firmware update info for 1 devices:\n - Fenlario Evolve2 65\n\n"), this.cydaZo.Run("-addupdateinfo " + Samples("DeviceInfo.xml")));
        Assert.Equal((0, "Added device firmware update info for 1 devices:\n - Fenlario Evolve2 85\n\n"), this.cydaZo.Run("-addupdateinfo " + Samples("devices.json")));
        Assert.Matches(@"Fenlario Evolve2 85\s+2452\s+9298\s+UsbGnp, OverTheAir", this.cydaZo.Run("-listdevices").Output);
        // The broken XML is refused, so the clear that follows removes only the two files added
        // above.
        Assert.Equal((int)ExitCode.DeviceInfoXmlFileSyntaxError, this.cydaZo.Run("-addupdateinfo " + this.cydaZo.Write("broken.xml", "<DeviceInfo><Device")).ExitCode);
        Assert.Equal((0, "Removed 2 device firmware update info files."), this.cydaZo.Run("-clearupdateinfo"));
    }

    [Fact]
    public void CheckPreconditionsGivesOkOrWhatFails()
    {
        // A battery level of 10 on the over-the-air headset's node makes only the last check fail.
        this.Restart(devices => devices[1]!["nodes"]![1]!["battery"] = 10);

        // The zip's ProductId 9319 fits product 2467, while 9309 does not.
        Assert.Equal((0, "OK\n"), this.cydaZo.Run("-check-preconditions -p 2467 -firmwareZip " + this.cydaZo.Firmware(9319, "2.0.0")));
        Assert.Contains("FirmwareFileDoesNotMatchDevice", this.cydaZo.Run("-check-preconditions -p 2467 -firmwareZip " + this.cydaZo.Firmware(9309, "1.18.0")).Output);
        Assert.Contains("DeviceBusy", this.cydaZo.Run($"-check-preconditions {Busy} -firmwareZip " + this.cydaZo.Firmware(16385, "2.4.0")).Output);
        var ota = this.cydaZo.Run("-check-preconditions -p 2465 -format Json -firmwareZip " + this.cydaZo.Firmware(9317, "2.0.0"));
        // With -format Json, the failing checks are reported as an array of numeric exit codes.
        Assert.Equal($$"""{"exitCodes":[{{(int)ExitCode.BatteryLevelTooLowForOtaUpdate}}]}""", JsonNode.Parse(ota.Output)!.ToJsonString());
    }

    [Fact]
    public void FirmwareUpdateOfAUsbHeadsetWithAndWithoutTheCsrSerialNumberStep()
    {
        // A full update: -x gives the device info file shipped beside the assemblies, and -esn
        // gives the serial number step.
        var (exit, output) = this.cydaZo.Run("-p 2467 -esn 123456789ABC -x " + Path.Combine(AppContext.BaseDirectory, "DeviceInfo.xml") + " -f " + this.cydaZo.Firmware(9319, "2.0.0"));

        Assert.Equal(0, exit);
        Assert.StartsWith("0%  starting..\n", output);
        Assert.Contains("%  updating..\n", output);
        Assert.EndsWith("100%  complete\n", output);
        Assert.Equal((0, "2.0.0\n"), this.cydaZo.Run("-firmwareversion -p 2467"));
        // After the update to 2.0.0, the stored serial number is the -esn value with 020000
        // appended.
        Assert.Equal("123456789ABC020000", (string)this.Node(0)["serialNumber"]);

        // The device is selected by its DFU product id. With -nosnupdate the version changes but
        // the serial number stays as it was.
        Assert.Equal(0, this.cydaZo.Run("-dfupid 0976 -nosnupdate -f " + this.cydaZo.Firmware(9309, "1.18.0")).ExitCode);
        Assert.Equal(("1.18.0", "LINK370-0001"), ((string)this.Node(1)["firmwareVersion"], (string)this.Node(1)["serialNumber"]));
    }

    [Fact]
    public void FirmwareUpdateOverTheAirInRecoveryModeOfAHubAndOfAPanaCast()
    {
        // The constraint sets a minimum of 1.10.0 for 9317. Compared part by part, 1.9.5 is below
        // it because 9 is less than 10, so that update is refused, while 2.0.0 is accepted.
        var constraints = this.cydaZo.Write("constraints.xml", """<FwVersionConstraints><Constraint ProductId="9317" MinimumVersion="1.10.0" /></FwVersionConstraints>""");
        Assert.Equal((int)ExitCode.DowngradeNotAllowed, this.cydaZo.Run($"-p 2465 -protocol 2 -c {constraints} -f " + this.cydaZo.Firmware(9317, "1.9.5")).ExitCode);
        Assert.Equal(0, this.cydaZo.Run($"-p 2465 -esn EVOLVE75-0002 -protocol 2 -c {constraints} -f " + this.cydaZo.Firmware(9317, "2.0.0")).ExitCode);
        Assert.Equal(0, this.cydaZo.Run("-dfupid 093C -lang 0409 -f " + this.cydaZo.Firmware(2363, "4.29.0")).ExitCode);
        Assert.Equal(0, this.cydaZo.Run("-p 1120 -alltargets -region 7 -tuneregion 1 -f " + this.cydaZo.Firmware(4384, "1.1.0")).ExitCode);
        Assert.Equal(0, this.cydaZo.Run(@"-instanceid USB\VID_2B93&PID_0010\PC50000123 -f " + this.cydaZo.Firmware(16, "4.3.0")).ExitCode);

        // A single listing checks all four updates above, because each one was saved to the same
        // hardware file.
        var attached = this.cydaZo.Run("-attached").Output;
        Assert.Matches(@"Fenlario Evolve 75 \(over the air\)\s+0B0E\s+2465\s+-\s+2\.0\.0", attached);
        // The device that was in firmware update mode as 093C is listed after its update as
        // Fenlario Supreme with product id 093B.
        Assert.Matches(@"Fenlario Supreme\s+0B0E\s+093B\s+\S+\s+4\.29\.0", attached);
        Assert.Matches(@"Engage Hub\s+0B0E\s+1120\s+-\s+1\.1\.0", attached);
        Assert.Matches(@"Fenlario PanaCast\s+2B93\s+0010\s+\S+\s+4\.3\.0", attached);
    }

    [Fact]
    public void FirmwareUpdateFailuresExitWithTheirCodes()
    {
        // One zip is shared by the cases that fail before any firmware is written.
        var evolve = this.cydaZo.Firmware(9319, "2.0.0");

        Assert.Equal((int)ExitCode.CannotOpenFirmwareFile, this.cydaZo.Run("-p 2467 -f " + Path.Combine(this.cydaZo.Folder, "missing.zip")).ExitCode);
        Assert.Equal((int)ExitCode.FirmwareFileDoesNotMatchDevice, this.cydaZo.Run("-p 245D -f " + evolve).ExitCode);
        Assert.Equal((int)ExitCode.DeviceBusy, this.cydaZo.Run($"{Busy} -f " + this.cydaZo.Firmware(16385, "2.4.0")).ExitCode);
        Assert.Equal((int)ExitCode.NoMatchingDeviceAttached, this.cydaZo.Run("-p 9999 -f " + evolve).ExitCode);
        // Two -p values fail as ambiguous, yet the progress output still ends with a failed line
        // at 100%.
        var (exit, output) = this.cydaZo.Run("-p 245D -p 2467 -f " + evolve);
        Assert.Equal((int)ExitCode.AmbiguousDeviceIds, exit);
        Assert.EndsWith("100%  failed\n", output);

        // A battery level of 15 is still refused for an over-the-air update, and the stored
        // version stays at 1.9.0.
        this.Restart(devices => devices[1]!["nodes"]![1]!["battery"] = 15);
        Assert.Equal((int)ExitCode.BatteryLevelTooLowForOtaUpdate, this.cydaZo.Run("-p 2465 -f " + this.cydaZo.Firmware(9317, "2.0.0")).ExitCode);
        Assert.Equal("1.9.0", (string)this.Node(1, 1)["firmwareVersion"]);
    }

    [Fact]
    public void LogFileIsWritten()
    {
        // -l turns logging on, and -logname and -loglocation place the log file in the test's
        // temporary folder.
        Assert.Equal(0, this.cydaZo.Run($"-attached -l -logname cydazo.log -loglocation {this.cydaZo.Folder}").ExitCode);

        var log = File.ReadAllText(Path.Combine(this.cydaZo.Folder, "cydazo.log"));
        Assert.Contains("Invoking command ListAttachedDevicesCommand", log);
        Assert.Contains("Version: " + FirmwareUpdaterInfo.Version, log);
    }

    [Fact]
    public void ArgumentErrorsExitWithTheirMessages()
    {
        var (missingExit, missing) = this.cydaZo.Run("-p 2467");
        var (invalidExit, invalid) = this.cydaZo.Run("-p 24G7 -f x.zip");
        var (unknownExit, unknown) = this.cydaZo.Run("-attached -bogus");

        // A missing required -f gives 2; an argument that cannot be parsed and an unknown argument
        // both give 3.
        Assert.Equal((2, 3, 3), (missingExit, invalidExit, unknownExit));
        Assert.StartsWith("One or more required arguments are missing: ", missing);
        Assert.StartsWith("Invalid argument '24G7' to the parameter -p: ", invalid);
        Assert.StartsWith("The following arguments could not understood: -bogus", unknown);
    }
}
