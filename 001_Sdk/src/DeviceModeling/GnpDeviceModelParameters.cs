/*
 * Gathers product id, device variant and firmware version for a device over its GNP channel and
 * holds them as model parameters. Create picks which variant command to send, then awaits the two
 * replies one after the other.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.DeviceModeling
{
    public class GnpDeviceModelParameters : IDeviceModelParameters
    {
        public GnpDeviceModelParameters(int pid, DeviceVariant variant, Version firmwareVersion)
        {
            ProductId = pid;
            FirmwareVersion = firmwareVersion;
            Variant = variant;
        }

        public Version FirmwareVersion { get; }
        public int ProductId { get; }

        public DeviceVariant Variant { get; }

        internal static async Task<GnpDeviceModelParameters> Create(IDevice device)
        {
            var channel = device.GetGnpChannel();

            // A DECT base reached at its own base address is asked for its primary headset's
            // variant. Any other device, or a base reached at another address, reports its own
            // variant.
            var deviceVariantRequestInfo = IsDectBase(device.Type, channel.PrimaryAddress) ? DeviceModelingCommands.PrimaryHeadsetVariant : DeviceModelingCommands.DeviceVariant;
            var variant = await channel.Read(deviceVariantRequestInfo, 2500).FirstAsync();
            // Sent only after the variant reply has arrived. FirstAsync takes the first reply of
            // each read, and a failed read ends Create with that error.
            var fwVersion = await channel.Read(DeviceModelingCommands.FirmwareVersion, 2500).FirstAsync();

            return new GnpDeviceModelParameters(device.ProductId, variant, fwVersion);
        }

        internal static bool IsDectBase(DeviceType deviceType, GnpAddress addr)
            => deviceType == DeviceType.Base && addr == GnpAddress.BaseAddr;
    }
}
