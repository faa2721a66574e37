// Starts the Fenlario SDK, lists the attached devices with their model parameters,
// and reboots the device whose serial number is given as the first argument.
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.DeviceModeling;
using Fenlario.NET.Sdk.Maintenance;
using Fenlario.NET.Sdk.ToolsAndHelpers;

using var api = Init.InitManualSdk(new Config(appId: "fenlario-example", appName: "Fenlario Example"));
await api.Start();
Console.WriteLine($"SDK {api.GetSdkVersion()}, Device Connector {await api.GetDeviceConnectorVersion()}");

await Task.Delay(TimeSpan.FromSeconds(3)); // let device detection settle
var modelProvider = new DeviceModelParametersProvider();
foreach (var device in api.CurrentDevices)
{
    var model = await modelProvider.GetDeviceModelParameters(device);
    var modelText = model == null ? "no GNP" : $"firmware {model.FirmwareVersion}, variant {model.Variant.HexForm}";
    Console.WriteLine($"{device.Name} ({device.Type}) VID {device.VendorId:X4} PID {device.ProductId:X4} SN {device.SerialNumber}: {modelText}");
}

if (args.Length > 0)
{
    var device = api.CurrentDevices.Single(d => d.SerialNumber == args[0]);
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
