/*
 * Minimal connection event that carries only the identifier of its connection.
 */
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    interface IConnectionEventBase
    {
        IConnectionId ConnectionId { get; }
    }
}
