// Stand-in for the Fenlario Device Connector, the native program the SDK spawns. It speaks the SDK's
// device-connector protocol on stdin/stdout and simulates the devices of one simulated-hardware file
// (the first argument, else simulated-hardware.json; a relative path is taken beside this program).
using Fenlario.DeviceConnector.Stub;
using Fenlario.NET.Sdk.DeviceConnector.Protocol;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Port;

var path = Path.Combine(AppContext.BaseDirectory, args.Length > 0 ? args[0] : "simulated-hardware.json");
var port = new StreamProtocolPort<ActionBase, EventBase>(
    new StreamReader(Console.OpenStandardInput()),
    new StreamWriter(Console.OpenStandardOutput()),
    nameof(ActionBase.Action),
    tag => throw new NotSupportedException("Unknown action: " + tag));
var connector = new Connector(SimulatedHardware.Load(path), path, port);

await connector.Start();
try
{
    while (true)
    {
        await connector.Handle(await port.Read());
    }
}
catch (OtherEndClosedStreamException)
{
    // The SDK went away.
}
