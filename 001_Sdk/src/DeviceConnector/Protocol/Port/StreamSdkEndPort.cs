using System.Diagnostics;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;

namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Port
{
    /// <summary>
    /// The SDK's end of the protocol: reads events from the Device Connector's standard output
    /// and writes actions to its standard input.
    /// </summary>
    public class StreamSdkEndPort : StreamProtocolPort<EventBase, ActionBase>
    {
        /// <summary>
        /// Instance constructor.
        /// </summary>
        /// <param name="deviceConnectorProcess">The spawned Device Connector process, with redirected standard input and output.</param>
        public StreamSdkEndPort(Process deviceConnectorProcess)
            : base(deviceConnectorProcess.StandardOutput, deviceConnectorProcess.StandardInput, nameof(EventBase.Event), tag => new EventUnknown(tag))
        {
        }
    }
}
