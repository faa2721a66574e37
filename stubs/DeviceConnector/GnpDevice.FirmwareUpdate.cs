// Stand-in for the Fenlario Device Connector: a simulated device's status and firmware update over GNP.
using System.Text;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.DeviceConnector.Stub
{
    internal partial class GnpDevice
    {
        private readonly Dictionary<GnpNode, List<byte>> images = new();
        private Func<Task> afterReply;

        /// <summary>
        /// The reply payload of a status or firmware read, the NACK reason, or null for another read.
        /// </summary>
        private object ReadFirmwareUpdate(GnpNode node, GnpCommand command, GnpSubCommand subCommand)
        {
            switch (command, subCommand)
            {
                case (GnpCommand.Status, GnpSubCommand.Busy):
                    return new[] { (byte)(node.Busy ? 1 : 0) };
                case (GnpCommand.Status, GnpSubCommand.CameraBusy):
                    return new[] { (byte)(node.CameraBusy ? 1 : 0) };
                case (GnpCommand.Status, GnpSubCommand.Battery):
                    return node.Battery is { } battery ? new[] { battery } : NackSubcommand.UnknownSubCmd;
                case (GnpCommand.Status, GnpSubCommand.ChargingCaseBattery):
                    return node.ChargingCaseBattery is { } caseBattery ? new[] { caseBattery } : NackSubcommand.UnknownSubCmd;
                case (GnpCommand.Status, GnpSubCommand.Docked):
                    return node.Docked is { } docked ? new[] { (byte)(docked ? 1 : 0) } : NackSubcommand.UnknownSubCmd;
                case (GnpCommand.Firmware, GnpSubCommand.DfuPid):
                    return BitConverter.GetBytes((ushort)node.DfuPid);
                case (GnpCommand.Firmware, GnpSubCommand.Protocols):
                    return node.Protocols.Prepend((byte)node.Protocols.Count).ToArray();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Null when the firmware-update write is taken, else the NACK reason. Entering firmware-update mode and
        /// the end of the image take effect once the write is acknowledged.
        /// </summary>
        private object WriteFirmwareUpdate(GnpNode node, GnpSubCommand subCommand, byte[] value)
        {
            switch (subCommand)
            {
                case GnpSubCommand.EnterUpdateMode:
                    if (node.Busy) { return NackSubcommand.AccessDenied; }
                    this.afterReply = () => this.EnterUpdateMode(node);
                    return null;
                case GnpSubCommand.ImageStart when value.Length == 4:
                    this.images[node] = new List<byte>(BitConverter.ToInt32(value));
                    return null;
                case GnpSubCommand.ImageData when this.images.ContainsKey(node):
                    this.images[node].AddRange(value);
                    return null;
                case GnpSubCommand.ImageEnd when this.images.Remove(node, out var image):
                    var header = Encoding.ASCII.GetString(image.TakeWhile(b => b != '\n').ToArray()).Split(' ');
                    if (header.Length != 3 || header[0] != "GNFW" || header[1] != node.Pid.ToString() || !Version.TryParse(header[2], out _))
                    {
                        return NackSubcommand.IllegalParam;
                    }

                    node.FirmwareVersion = header[2];
                    this.afterReply = () => this.Restart(node);
                    return null;
                default:
                    return Enum.IsDefined(subCommand) ? NackSubcommand.BadState : NackSubcommand.UnknownSubCmd;
            }
        }

        /// <summary>
        /// The device (or its hub, as a device of its own) attaches again in firmware-update mode.
        /// </summary>
        private async Task EnterUpdateMode(GnpNode node)
        {
            if (node == this.Primary)
            {
                this.device.FirmwareUpdateMode = true;
                this.connector.Save(this.device);
                await this.connector.ReEnumerate(this.device);
                return;
            }

            await this.connector.Attach(new SimulatedDevice
            {
                TransportId = $"{this.device.TransportId}-{node.Address}",
                Vid = this.device.Vid,
                Pid = node.Pid,
                Name = node.Name,
                SerialNumber = node.SerialNumber,
                ReportSize = this.device.ReportSize,
                Nodes = [node],
                FirmwareUpdateMode = true,
                Owner = this.device
            });
        }

        /// <summary>
        /// After a firmware image the device restarts on the new firmware, in normal mode.
        /// </summary>
        private async Task Restart(GnpNode node)
        {
            this.connector.Save(this.device);
            if (this.device.Owner != null)
            {
                await this.connector.Detach(this.device);
            }
            else if (node == this.Primary && this.device.FirmwareUpdateMode)
            {
                this.device.FirmwareUpdateMode = false;
                this.connector.Save(this.device);
                await this.connector.ReEnumerate(this.device);
            }
            else
            {
                await this.Reboot(node);
            }
        }
    }
}
