/*
 * Runs the SDK end to end against the connector process that StandIn starts on a copy of the
 * simulated-hardware file. Each test creates a manual API, calls Start, and waits until the device
 * list holds four devices: a USB headset, a basic USB device, a dongle, and a headset reached
 * through that dongle. Devices are then picked by serial number or name. The tests cover
 * detection, readiness and versions, logging, the fatal error when the connector is killed,
 * reboot, model parameters, telephony selection and transport logging.
 */
using System.Collections.Concurrent;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.DeviceModeling;
using Fenlario.NET.Sdk.Maintenance;
using Fenlario.NET.Sdk.Modules.CallControl.DeviceInit;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Xunit;

namespace Fenlario.NET.Sdk.Tests;

/// <summary>
/// The SDK's jobs, started as a caller starts it, on the Device Connector stand-in and its sample devices.
/// </summary>
[Collection(nameof(StandIn))]
public class SdkOnStandInTests
{
    /// <summary>
    /// Devices can show up one at a time, so this waits for the first list holding exactly four;
    /// the timeout fails the test if that count is never reached.
    /// </summary>
    private static async Task<List<IDevice>> Devices(IApi api) =>
        await api.DeviceList.FirstAsync(devices => devices.Count == 4).Timeout(StandIn.Timeout);

    [Fact]
    public async Task DetectsUsbGnpHeadsetBasicUsbDeviceAndHeadsetBehindDongle()
    {
        using var api = StandIn.Create();
        var added = new List<IDevice>();
        // Subscribing before Start lets added catch every device, so its count can be checked
        // against CurrentDevices.
        api.DeviceAdded.Subscribe(added.Add);
        await api.Start();

        var devices = await Devices(api);

        var headset = devices.Single(d => d.SerialNumber == "HS65-000123");
        Assert.Equal(("Fenlario Evolve 65", 0x0B0E, 9201, DeviceType.Headset), (headset.Name, headset.VendorId, headset.ProductId, headset.Type));
        Assert.Equal(ConnectionType.Usb, Assert.Single(headset.CurrentConnections).Type);
        var basic = devices.Single(d => d.Name == "Fenlario Speak Basic");
        Assert.IsType<BasicUsbDevice>(basic);
        Assert.Equal(9400, basic.ProductId);
        Assert.Equal(DeviceType.Dongle, devices.Single(d => d.SerialNumber == "LINK-000456").Type);
        var child = devices.Single(d => d.SerialNumber == "HS85-000789");
        Assert.Equal(("Evolve 85", 9310, DeviceType.Headset), (child.Name, child.ProductId, child.Type));
        // The headset behind the dongle has exactly one connection, and it is Indirect, unlike the
        // USB headset's.
        Assert.Equal(ConnectionType.Indirect, Assert.Single(child.CurrentConnections).Type);
        Assert.Equal(4, api.CurrentDevices.Count);
        Assert.Equal(4, added.Count);
    }

    [Fact]
    public async Task ReportsReadinessAndVersions()
    {
        using var api = StandIn.Create();
        await Task.Delay(TimeSpan.FromSeconds(21)); // the connector's ready timeout counts from Start
        await api.Start();

        // FirstAsync takes the first ready event after Start, and its version must agree with what
        // GetDeviceConnectorVersion returns.
        var ready = await api.ReadyEvents.FirstAsync();

        Assert.Equal(("2.3.1", false), (ready.Version, ready.FenlarioDirectInstalled));
        Assert.Equal("2.3.1", (await api.GetDeviceConnectorVersion()).ToString());
        Assert.Equal(typeof(Init).Assembly.GetName().Version.ToString(3), api.GetSdkVersion().ToString());
    }

    [Fact]
    public async Task LogsSdkAndConnectorMessagesAndFailsWhenTheConnectorExits()
    {
        using (var quiet = StandIn.Create(new Config(appId: "my-app")))
        {
            var below = new List<LogEvent>();
            quiet.LogEvents.Subscribe(below.Add).Dispose();
            Assert.Empty(below); // without DebugLogging only errors are logged
        }

        // The hardware path is kept so that KillConnector can later pick out this test's connector
        // process by it.
        var hardware = StandIn.CopyHardware();
        using var api = StandIn.Create(new Config(appId: "my-app") { DebugLogging = true }, hardware);
        var log = new ConcurrentQueue<LogEvent>();
        api.LogEvents.Subscribe(log.Enqueue);
        // TrySetResult lets a second FatalError pass without throwing.
        var fatal = new TaskCompletionSource();
        api.FatalError += (_, _) => fatal.TrySetResult();
        await api.Start();

        // Waiting for a connector console line first means the earlier SDK entries are in the
        // queue by then. ConcurrentQueue is used because entries may arrive while Until is reading
        // the queue.
        await StandIn.Until(() => log.Any(e => e.Layer == StackLayer.NativeConsole && e.Message.StartsWith("Simulating 3 device(s)")));
        Assert.Contains(log, e => e.Message == "Fenlario.NET.Sdk is initializing...");
        Assert.Contains(log, e => e.Level == LogLevel.Warning && e.Message.StartsWith("No PartnerKey provided."));

        // After the kill, FatalError must fire within StandIn.Timeout, or WaitAsync throws a
        // TimeoutException.
        StandIn.KillConnector(hardware);
        await fatal.Task.WaitAsync(StandIn.Timeout);
    }

    [Fact]
    public async Task RebootsADeviceThatAllowsItAndReportsThoseThatDoNot()
    {
        using var api = StandIn.Create();
        await api.Start();
        var devices = await Devices(api);
        var headset = devices.Single(d => d.SerialNumber == "HS65-000123");
        // Both waits are set up before Reboot so that a removal or re-add during the call is not
        // missed; ToTask subscribes at once.
        var removed = api.DeviceRemoved.FirstAsync(d => d.SerialNumber == headset.SerialNumber).Timeout(StandIn.Timeout).ToTask();
        var back = api.DeviceAdded.FirstAsync(d => d.SerialNumber == headset.SerialNumber).Timeout(StandIn.Timeout).ToTask();
        var rebooter = new DeviceRebooter();

        await rebooter.Reboot(headset);

        await removed;
        await back;
        await Assert.ThrowsAsync<DeviceStateException>(() => rebooter.Reboot(devices.Single(d => d.SerialNumber == "HS85-000789")));
        await Assert.ThrowsAsync<FeatureNotSupportedException>(() => rebooter.Reboot(devices.Single(d => d.SerialNumber == "LINK-000456")));
    }

    [Fact]
    public async Task ReadsModelParametersOverGnp()
    {
        using var api = StandIn.Create();
        await api.Start();
        var devices = await Devices(api);
        var provider = new DeviceModelParametersProvider();

        var model = await provider.GetDeviceModelParameters(devices.Single(d => d.SerialNumber == "HS65-000123"));

        Assert.Equal((9201, new Version(1, 4, 2), DeviceType.Headset, (byte)3), (model.ProductId, model.FirmwareVersion, model.Variant.Type, model.Variant.Id));
        // The basic USB device gives null rather than throwing, so a caller has to check for null.
        Assert.Null(await provider.GetDeviceModelParameters(devices.Single(d => d.Name == "Fenlario Speak Basic")));
    }

    [Fact]
    public async Task TelephonyIsNotSetWhenNoAvailableSoftphoneGivesIt()
    {
        var hardware = StandIn.CopyHardware();
        // The hardware copy is edited before Create, so the connector starts with the changed
        // softphone settings of the first node of the first device.
        static JsonNode Headset(JsonNode json) => json["devices"]![0]!["nodes"]![0]!;
        var json = JsonNode.Parse(File.ReadAllText(hardware))!;
        Headset(json)["softphones"] = new JsonArray(0); // Generic: no GN telephony
        Headset(json)["preferredSoftphone"] = 2;
        File.WriteAllText(hardware, json.ToJsonString());
        using var api = StandIn.Create(hardware: hardware);
        await api.Start();
        var connection = (IConnectionInternal)(await Devices(api)).Single(d => d.SerialNumber == "HS65-000123").CurrentConnections.Single();

        // Reading the file again after the call checks that preferredSoftphone is still 2.
        var set = await TelephonyUsagePageSelector.SetDefaultTelephonyFeature(connection.HidChannel, connection.GnpChannel, GnpAddress.Hs1Addr).Timeout(StandIn.Timeout);

        Assert.False(set);
        Assert.Equal(2, (int)Headset(JsonNode.Parse(File.ReadAllText(hardware))!)["preferredSoftphone"]!);
    }

    [Fact]
    public async Task TransportLoggingWritesEveryActionAndEvent()
    {
        // GetTempFileName creates an empty file. Once the device list is complete, the log must
        // show both directions, including an incoming attach event and an outgoing hidOutput
        // action.
        var logPath = Path.GetTempFileName();
        using var api = StandIn.Create(transportLog: logPath);
        await api.Start();
        await Devices(api);

        var text = File.ReadAllText(logPath);
        Assert.Contains("\"direction\": \"in\"", text);
        Assert.Contains("\"event\": \"attach\"", text);
        Assert.Contains("\"direction\": \"out\"", text);
        Assert.Contains("\"action\": \"hidOutput\"", text);
    }
}

/// <summary>
/// Parallel runs are turned off because every StandIn.Create rewrites the same config file in the
/// base directory, so concurrent tests would overwrite each other's connector settings.
/// </summary>
[CollectionDefinition(nameof(StandIn), DisableParallelization = true)]
public class StandInCollection
{
}
