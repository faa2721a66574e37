// Stand-in for the Fenlario Device Connector: answers the SDK's actions for the simulated devices.
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Port;
using Fenlario.NET.Sdk.VELDAZO;
using HidUsageDto = Fenlario.NET.Sdk.DeviceConnector.Protocol.Events.HidUsage;

namespace Fenlario.DeviceConnector.Stub
{
    /// <summary>
    /// Dispatches the SDK's actions to the simulated devices and grants the GNP and call locks.
    /// </summary>
    internal class Connector
    {
        private static readonly TimeSpan ReEnumerationDelay = TimeSpan.FromMilliseconds(300);

        private readonly SimulatedHardware hardware;
        private readonly string path;
        private readonly StreamProtocolPort<ActionBase, EventBase> port;
        private readonly Dictionary<string, GnpDevice> gnpDevices = new();
        private readonly Dictionary<string, Queue<string>> gnpLocks = new();
        private readonly HashSet<string> callLocks = new();

        public Connector(SimulatedHardware hardware, string path, StreamProtocolPort<ActionBase, EventBase> port)
        {
            this.hardware = hardware;
            this.path = path;
            this.port = port;
        }

        public async Task Start()
        {
            await this.port.Write(new EventReady { Version = this.hardware.Version, FenlarioDirectInstalled = this.hardware.FenlarioDirectInstalled });
            await this.Log("Info", $"Simulating {this.hardware.Devices.Count} device(s) from {Path.GetFileName(this.path)}");

            foreach (var device in this.hardware.Devices)
            {
                await this.Attach(device);
            }
        }

        public Task Handle(ActionBase action)
        {
            lock (this.hardware)
            {
                return action switch
                {
                    ActionHidOutput output => this.Device(output.Id)?.Receive(output.Value) ?? Task.CompletedTask,
                    ActionRequestGnpLock request => this.RequestGnpLock(request.Id, request.Token),
                    ActionReleaseGnpLock release => this.ReleaseGnpLock(release.Id, release.Token),
                    ActionRequestCallLock request => this.port.Write(new EventResponseCallLock { TransportId = request.TransportId, Acquired = this.callLocks.Add(request.TransportId) }),
                    ActionReleaseCallLock release => Task.FromResult(this.callLocks.Remove(release.TransportId)),
                    ActionRequestHidFeature request => this.port.Write(new EventResponseHidFeature
                    {
                        Token = request.Token,
                        Value = this.hardware.Devices.Single(d => d.TransportId == request.Id).Features.GetValueOrDefault(FeatureKey(request.UsagePage, request.Usage))
                    }),
                    ActionSetHidFeature set => this.SetFeature(set),
                    ActionSetSoftphoneInfo softphone => this.port.Write(new EventSoftphoneInFocus { InFocus = true }),
                    _ => this.Log("Warning", "Unhandled action: " + action.Action)
                };
            }
        }

        /// <summary>
        /// Writes the devices' state back to the simulated-hardware file.
        /// </summary>
        public void Save(SimulatedDevice device) => SimulatedHardware.Save(this.path, device.Owner ?? device);

        public Task Send(EventBase evt) => this.port.Write(evt);

        public Task Log(string level, string message) => this.port.Write(new EventLog { Level = level, Message = message });

        /// <summary>
        /// Detaches the device and attaches it again a moment later, as a rebooting device does.
        /// </summary>
        public async Task ReEnumerate(SimulatedDevice device)
        {
            await this.port.Write(new EventDetach { Id = device.TransportId });
            await Task.Delay(ReEnumerationDelay);
            await this.Attach(device);
        }

        public async Task Attach(SimulatedDevice device)
        {
            var usages = new List<HidUsageDto>(device.Usages);
            lock (this.hardware)
            {
                this.gnpLocks.Remove(device.TransportId);
                if (device.Nodes.Count > 0)
                {
                    this.gnpDevices[device.TransportId] = new GnpDevice(device, this);
                }
            }

            if (device.Nodes.Count > 0)
            {
                usages.Add(new HidUsageDto { UsagePage = 0xFF00, Usage = 1, ReportType = ReportType.Output, ReportSize = device.ReportSize });
                usages.Add(new HidUsageDto { UsagePage = 0xFF00, Usage = 1, ReportType = ReportType.Input, ReportSize = device.ReportSize });
            }

            usages.AddRange(device.Features.Keys.Select(key => key.Split(':').Select(int.Parse).ToArray())
                .Select(u => new HidUsageDto { UsagePage = u[0], Usage = u[1], ReportType = ReportType.Feature, ReportSize = 1 }));

            await this.port.Write(new EventAttach
            {
                TransportId = device.TransportId,
                Vid = device.Vid,
                Pid = device.FirmwareUpdateMode ? device.Nodes[0].DfuPid : device.Pid,
                Name = device.Name,
                SerialNumber = device.SerialNumber,
                Descriptor = usages
            });
        }

        public Task Detach(SimulatedDevice device)
        {
            lock (this.hardware)
            {
                this.gnpDevices.Remove(device.TransportId);
            }

            return this.port.Write(new EventDetach { Id = device.TransportId });
        }

        private GnpDevice Device(string transportId) => this.gnpDevices.GetValueOrDefault(transportId);

        private Task RequestGnpLock(string transportId, string token)
        {
            if (!this.gnpLocks.TryGetValue(transportId, out var waiting))
            {
                this.gnpLocks[transportId] = waiting = new Queue<string>();
            }

            waiting.Enqueue(token);
            return waiting.Count == 1 ? this.port.Write(new EventResponseGnpLock { Token = token }) : Task.CompletedTask;
        }

        private Task ReleaseGnpLock(string transportId, string token)
        {
            if (!this.gnpLocks.TryGetValue(transportId, out var waiting) || !waiting.TryPeek(out var holder) || holder != token)
            {
                return this.Log("Warning", $"GNP lock on '{transportId}' released by a token that does not hold it");
            }

            waiting.Dequeue();
            return waiting.TryPeek(out var next) ? this.port.Write(new EventResponseGnpLock { Token = next }) : Task.CompletedTask;
        }

        private Task SetFeature(ActionSetHidFeature set)
        {
            var device = this.hardware.Devices.Single(d => d.TransportId == set.Id);
            device.Features[FeatureKey(set.UsagePage, set.Usage)] = set.Value;
            this.Save(device);
            return Task.CompletedTask;
        }

        private static string FeatureKey(int usagePage, int usage) => $"{usagePage}:{usage}";
    }
}
