/*
 * One connection of a device: its id, type, owning device and parent connection, plus its
 * channels.
 */
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core.Types
{
    public interface IConnection : IDisconnectable, IChannelCollection
    {
        IConnectionId Id { get; }

        ConnectionType Type { get; }

        IDevice Device { get; }

        IConnection ParentConnection { get; }
    }
}
