using System.Collections.Generic;
using Fenlario.NET.Sdk.VELDAZO.PacketTransforms;
using Fenlario.NET.Sdk.VELDAZO.Serialization;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO.Commands
{
    internal static class VeldazoCommands
    {
        public static readonly IVeldazoReadCommand<string> VeldazoName =
            new VeldazoReadCommand<string>(VeldazoCommand.IdSys, VeldazoSubCommand.Name,
                StringSerialization.ParseLengthPrefixedString);

        public static readonly IVeldazoReadCommand<string> VeldazoSerialNumber =
            new VeldazoReadCommand<string>(VeldazoCommand.IdSys, VeldazoSubCommand.Id,
                StringSerialization.ParseLengthPrefixedString);

        internal static readonly IVeldazoReadCommand<bool> VeldazoEnterConfigMode =
            new VeldazoReadCommand<bool>(VeldazoCommand.EnterConfig, VeldazoSubCommand.FactoryDefault,
                BoolSerialization.ParseBool);

        internal static readonly IVeldazoWriteCommand<bool> VeldazoEndConfigMode =
            new VeldazoWriteCommand<bool>(VeldazoCommand.EnterConfig, VeldazoSubCommand.EndConfigMode);

        internal static readonly IVeldazoReadCommand<List<DevicePreferredSoftphone>> VeldazoAvailableSoftphones =
            new VeldazoReadCommand<List<DevicePreferredSoftphone>>(VeldazoCommand.IdSys,
                VeldazoSubCommand.IdentGetAvailableSoftphones,
                ListSerialization.ParseList(b => (DevicePreferredSoftphone) b));

        internal static readonly IVeldazoReadWriteCommand<DevicePreferredSoftphone, DevicePreferredSoftphone>
            VeldazoPreferredSoftphone =
                new VeldazoReadWriteCommand<DevicePreferredSoftphone, DevicePreferredSoftphone>(VeldazoCommand.SoftphoneSys,
                    VeldazoSubCommand.ConfigPreferredSoftphone,
                    veldazo => (DevicePreferredSoftphone) veldazo.Payload[0],
                    softphone => new[] {(byte) softphone});
    }
}
