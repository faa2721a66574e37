using System;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.VELDAZO.Commands
{
    internal class VeldazoReadWriteCommand<R, W> : IVeldazoReadWriteCommand<R, W>
    {
        public VeldazoReadWriteCommand(byte command, byte subCommand, Func<VeldazoPacket, R> deserialize, Func<W, byte[]> serialize)
        {
            Command = command;
            SubCommand = subCommand;
            Deserialize = deserialize;
            Serialize = serialize;
        }

        public VeldazoReadWriteCommand(Types.VeldazoCommand command, Types.VeldazoSubCommand subCommand,
            Func<VeldazoPacket, R> deserialize, Func<W, byte[]> serialize)
            : this((byte) command, (byte) subCommand, deserialize, serialize)
        {
        }

        public VeldazoReadWriteCommand(IVeldazoReadCommand<R> read, Func<W, byte[]> serialize)
            : this(read.Command, read.SubCommand, read.Deserialize, serialize)
        {
        }

        public VeldazoReadWriteCommand(IVeldazoWriteCommand<W> write, Func<VeldazoPacket, R> deserialize)
            : this(write.Command, write.SubCommand, deserialize, write.Serialize)
        {
        }

        public byte Command { get; }
        public byte SubCommand { get; }

        public Func<VeldazoPacket, R> Deserialize { get; }

        public Func<W, byte[]> Serialize { get; }
    }
}
