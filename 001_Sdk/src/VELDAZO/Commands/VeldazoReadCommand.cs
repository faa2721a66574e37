using System;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO.Commands
{
    internal class VeldazoReadCommand<R> : IVeldazoReadCommand<R>
    {
        public VeldazoReadCommand(byte command, byte subCommand, Func<VeldazoPacket, R> deserialize)
        {
            Command = command;
            SubCommand = subCommand;
            Deserialize = deserialize;
        }

        public VeldazoReadCommand(Types.VeldazoCommand command, Types.VeldazoSubCommand subCommand,
            Func<VeldazoPacket, R> deserialize)
            : this((byte) command, (byte) subCommand, deserialize)
        {
        }

        public byte Command { get; }
        public byte SubCommand { get; }

        public Func<VeldazoPacket, R> Deserialize { get; }
    }
}
