// Stand-in for the Fenlario Device Connector: the GNP side of a simulated device.
using System.Text;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.DeviceConnector.Stub
{
    /// <summary>
    /// Answers the GNP packets sent to a simulated device's nodes with HID input reports.
    /// </summary>
    internal partial class GnpDevice
    {
        private const byte Ack = 0xFF;
        private const byte Nack = 0xFE;

        private readonly SimulatedDevice device;
        private readonly Connector connector;
        private readonly GnpPacketBuffer buffer = new();
        private readonly HashSet<GnpNode> inConfigMode = new();

        public GnpDevice(SimulatedDevice device, Connector connector)
        {
            this.device = device;
            this.connector = connector;
        }

        public async Task Receive(byte[] report)
        {
            this.buffer.AppendData(report.ToList());
            if (this.buffer.HasFullPacket())
            {
                await this.Answer(this.buffer.GetPacketAndReset());
            }
        }

        private GnpNode Primary => this.device.Nodes[0];

        private IEnumerable<GnpNode> Children => this.Primary.Type == NET.Sdk.Core.Types.DeviceType.Dongle ? this.device.Nodes.Skip(1) : [];

        private async Task Answer(GnpPacket packet)
        {
            // A hub attached on its own in firmware-update mode is the only node on its connection.
            var node = this.device.Owner != null ? this.Primary : this.device.Nodes.FirstOrDefault(n => n.Address == packet.Destination);
            var command = (GnpCommand)packet.Command;
            var subCommand = (GnpSubCommand)packet.SubCommand;

            if (packet.Type == PacketType.Event)
            {
                if (node == this.Primary && command == GnpCommand.DeviceEvent && subCommand == GnpSubCommand.Id)
                {
                    foreach (var child in this.Children)
                    {
                        await this.SendEvent(GnpSubCommand.EventAttach, child);
                    }
                }

                return;
            }

            if (node == null)
            {
                await this.Reply(packet, Nack, (byte)NackSubcommand.TransmitFailed);
                return;
            }

            if (command == GnpCommand.Setting && node.Settings.ContainsKey(subCommand))
            {
                await this.AnswerSetting(node, packet);
                return;
            }

            var payload = packet.Type == PacketType.Read ? this.Read(node, command, subCommand, packet.Payload) : this.Write(node, command, subCommand, packet.Payload);
            if (payload is NackSubcommand nack)
            {
                await this.Reply(packet, Nack, (byte)nack);
            }
            else if (packet.Type == PacketType.Read)
            {
                await this.Reply(packet, packet.Command, packet.SubCommand, (byte[])payload);
            }
            else
            {
                await this.Reply(packet, Ack, packet.Command);
                if (this.afterReply is { } next)
                {
                    this.afterReply = null;
                    _ = next();
                }

                if (command == GnpCommand.EnterConfig && subCommand == GnpSubCommand.EndConfigMode && this.inConfigMode.Remove(node))
                {
                    _ = this.Reboot(node);
                }
            }
        }

        /// <summary>
        /// The reply payload of a read, or the NACK reason.
        /// </summary>
        private object Read(GnpNode node, GnpCommand command, GnpSubCommand subCommand, byte[] parameters)
        {
            switch (command, subCommand)
            {
                case (GnpCommand.GetConfig, GnpSubCommand.Type):
                    return new byte[] { 2, (byte)node.Type, node.Variant };
                case (GnpCommand.GetConfig, GnpSubCommand.FactoryDefault):
                    return BitConverter.GetBytes((ushort)node.Pid);
                case (GnpCommand.GetConfig, GnpSubCommand.ExternalSerialNum):
                    return parameters.Length > 0 && parameters[0] == (byte)node.Address ? LengthPrefixed(node.SerialNumber) : NackSubcommand.IllegalParam;
                case (GnpCommand.IdSys, GnpSubCommand.Id):
                    return LengthPrefixed(node.SerialNumber);
                case (GnpCommand.IdSys, GnpSubCommand.Name):
                    return LengthPrefixed(node.Name);
                case (GnpCommand.IdSys, GnpSubCommand.IdentGetAvailableSoftphones):
                    return node.Softphones.Prepend((byte)node.Softphones.Count).ToArray();
                case (GnpCommand.Firmware, GnpSubCommand.Version):
                    return LengthPrefixed(node.FirmwareVersion);
                case (GnpCommand.Firmware, GnpSubCommand.Type):
                    return new byte[] { 2, (byte)node.Type, node.Variant };
                case (GnpCommand.Firmware, GnpSubCommand.PrimaryHeadsetType):
                    var headset = this.device.Nodes.Skip(1).FirstOrDefault();
                    return headset == null ? NackSubcommand.BadState : new byte[] { 2, (byte)headset.Type, headset.Variant };
                case (GnpCommand.EnterConfig, GnpSubCommand.FactoryDefault):
                    if (!node.CanReboot) { return NackSubcommand.UnknownCmd; }
                    if (node.Busy) { return NackSubcommand.AccessDenied; }
                    this.inConfigMode.Add(node);
                    return new byte[] { 1 };
                case (GnpCommand.SoftphoneSys, GnpSubCommand.ConfigPreferredSoftphone):
                    return new[] { node.PreferredSoftphone };
                default:
                    return this.ReadFirmwareUpdate(node, command, subCommand) ?? (Enum.IsDefined(command) ? NackSubcommand.UnknownSubCmd : NackSubcommand.UnknownCmd);
            }
        }

        /// <summary>
        /// Null when the write is taken, else the NACK reason.
        /// </summary>
        private object Write(GnpNode node, GnpCommand command, GnpSubCommand subCommand, byte[] value)
        {
            if (command == GnpCommand.FirmwareUpdate)
            {
                return this.WriteFirmwareUpdate(node, subCommand, value);
            }

            switch (command, subCommand)
            {
                case (GnpCommand.EnterConfig, GnpSubCommand.EndConfigMode):
                    return this.inConfigMode.Contains(node) ? null : NackSubcommand.BadState;
                case (GnpCommand.SoftphoneSys, GnpSubCommand.ConfigPreferredSoftphone) when value.Length == 1:
                    node.PreferredSoftphone = value[0];
                    this.connector.Save(this.device);
                    return null;
                default:
                    return Enum.IsDefined(command) ? NackSubcommand.UnknownSubCmd : NackSubcommand.UnknownCmd;
            }
        }

        /// <summary>
        /// Reads or writes a setting. A write without payload toggles the setting between 0 and 1; a config-mode
        /// setting is written only in config mode; a change is announced with a GNP event and, for a setting in
        /// hidInputs, a HID input report.
        /// </summary>
        private async Task AnswerSetting(GnpNode node, GnpPacket packet)
        {
            var setting = (GnpSubCommand)packet.SubCommand;
            var old = node.Settings[setting];
            if (packet.Type == PacketType.Read)
            {
                await this.Reply(packet, packet.Command, packet.SubCommand, [old]);
                return;
            }

            if (node.ConfigModeSettings.Contains(setting) && !this.inConfigMode.Contains(node))
            {
                await this.Reply(packet, Nack, (byte)NackSubcommand.BadState);
                return;
            }

            var value = packet.Payload.Length > 0 ? packet.Payload[0] : (byte)(old == 0 ? 1 : 0);
            node.Settings[setting] = value;
            this.connector.Save(this.device);
            await this.Reply(packet, Ack, packet.Command);
            if (value == old)
            {
                return;
            }

            await this.Send(new GnpPacket(GnpAddress.PcAddr, node.Address, PacketType.Event, packet.Command, packet.SubCommand, [value]));
            if (node.HidInputs.TryGetValue(setting, out var usage))
            {
                var u = usage.Split(':').Select(int.Parse).ToArray();
                await this.connector.Send(new EventHidInput { Id = this.device.TransportId, UsagePage = u[0], Usage = u[1], Value = [value] });
            }
        }

        private async Task Reboot(GnpNode node)
        {
            if (node == this.Primary)
            {
                await this.connector.ReEnumerate(this.device);
                return;
            }

            await this.SendEvent(GnpSubCommand.EventDetach, node);
            await Task.Delay(300);
            await this.SendEvent(GnpSubCommand.EventAttach, node);
        }

        private Task SendEvent(GnpSubCommand subCommand, GnpNode child) =>
            this.Send(new GnpPacket(GnpAddress.PcAddr, this.Primary.Address, PacketType.Event, (byte)GnpCommand.DeviceEvent, (byte)subCommand,
                new[] { (byte)child.Type, (byte)child.Address }));

        private Task Reply(GnpPacket request, byte command, byte subCommand, byte[] payload = null) =>
            this.Send(new GnpPacket(request.Source, request.Destination, PacketType.Reply, command, subCommand, payload ?? [], request.SequenceNumber));

        /// <summary>
        /// Sends a packet as HID input reports of the device's report size, the last one padded with zeros.
        /// </summary>
        private async Task Send(GnpPacket packet)
        {
            var bytes = GnpPacketSerializer.Serialize(packet);
            foreach (var chunk in bytes.Chunk(this.device.ReportSize))
            {
                await this.connector.Send(new EventHidInput { Id = this.device.TransportId, UsagePage = 0xFF00, Usage = 1, Value = [.. chunk, .. new byte[this.device.ReportSize - chunk.Length]] });
            }
        }

        private static byte[] LengthPrefixed(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            return bytes.Prepend((byte)bytes.Length).ToArray();
        }
    }
}
