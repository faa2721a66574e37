// Starts the Fenlario SDK, lists the attached devices with their model parameters, reads, sets and watches
// the sidetone property of the devices that have one, and reboots the device whose serial number is given
// as the first argument.
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.DeviceModeling;
using Fenlario.NET.Sdk.Maintenance;
using Fenlario.NET.Sdk.Properties;
using Fenlario.NET.Sdk.ToolsAndHelpers;

using var api = Init.InitManualSdk(new Config(appId: "fenlario-example", appName: "Fenlario Example"));
await api.Start();
Console.WriteLine($"SDK {api.GetSdkVersion()}, Device Connector {await api.GetDeviceConnectorVersion()}");

await Task.Delay(TimeSpan.FromSeconds(3)); // let device detection settle
var modelProvider = new DeviceModelParametersProvider();
var gnpDevices = new List<IDevice>();
foreach (var device in api.CurrentDevices)
{
    var model = await modelProvider.GetDeviceModelParameters(device);
    // A device whose model parameters come back null is counted as not speaking GNP and is left
    // out of the property test below.
    if (model != null) gnpDevices.Add(device);
    var modelText = model == null ? "no GNP" : $"firmware {model.FirmwareVersion}, variant {model.Variant.HexForm}";
    Console.WriteLine($"{device.Name} ({device.Type}) VID {device.VendorId:X4} PID {device.ProductId:X4} SN {device.SerialNumber}: {modelText}");
}

var properties = new PropertyModule(api);
var factory = await properties.CreatePropertyFactory();
foreach (var device in gnpDevices)
{
    var map = await factory.CreateProperties(device);
    try
    {
        // Any FenlarioException raised in this block, from reading, watching or setting, is
        // reported as the device having no sidetone.
        var sidetone = (IntegerPropertyValue)await map["sidetone"].Get();
        var watcher = await properties.CreatePropertyMapWatcher(map);
        // The wait for the change is started before Set, so an event raised while Set is still
        // running is not missed. If no sidetone change comes within 5 seconds, awaiting it throws
        // TimeoutException.
        var changed = watcher.Changes.FirstAsync(c => c.Property.Name == "sidetone").Timeout(TimeSpan.FromSeconds(5)).ToTask();
        // Cycles the value through 0 to 3: for example 3 becomes (3 + 1) % 4 = 0, and 1 becomes 2.
        await map["sidetone"].Set(new IntegerPropertyValue((sidetone.Value + 1) % 4));
        Console.WriteLine($"{device.Name}: firmware {await map["firmwareVersion"].Get()}, sidetone {sidetone}, set to {(await changed).Value} (seen by the watcher)");
    }
    catch (FenlarioException e)
    {
        Console.WriteLine($"{device.Name} has no sidetone: {e.Message}");
    }
    catch (TimeoutException)
    {
        Console.WriteLine($"{device.Name}: the watcher did not see the sidetone change");
    }
}

if (args.Length > 0)
{
    // SingleOrDefault throws if two attached devices report the same serial number.
    var device = api.CurrentDevices.SingleOrDefault(d => d.SerialNumber == args[0]);
    if (device == null)
    {
        Console.WriteLine($"{args[0]} was not rebooted: no attached device has that serial number");
        return;
    }
    // Both waits subscribe here, before the reboot starts, so the detach and re-attach events
    // cannot pass unseen. They are awaited in order, removal first, then the device coming back.
    var removed = api.DeviceRemoved.FirstAsync(d => d.SerialNumber == args[0]).ToTask();
    var added = api.DeviceAdded.FirstAsync(d => d.SerialNumber == args[0]).ToTask();
    try
    {
        await new DeviceRebooter().Reboot(device);
        await removed;
        await added;
        Console.WriteLine($"{device.Name} rebooted");
    }
    catch (FenlarioException e)
    {
        Console.WriteLine($"{device.Name} was not rebooted: {e.Message}");
    }
}
