/*
 * Internal API view that adds a transport and a logger to IManualApi.
 */
using Fenlario.NET.Sdk.Comm;

namespace Fenlario.NET.Sdk.Core.Types
{
    interface IApiInternal : IManualApi
    {
        ITransport Transport { get; }
        ILogger Logger { get; }
    }
}
