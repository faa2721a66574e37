/*
 * Enumerable set of communication channels with typed lookup: check for, get, or try to get a
 * channel by its type.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Fenlario.NET.Sdk.Core.Types
{
    public interface IChannelCollection : IEnumerable<ICommunicationChannel>
    {
        bool HasChannel<T>() where T : ICommunicationChannel;
        T GetChannel<T>() where T : ICommunicationChannel;
        bool TryGetChannel<T>(out T channel) where T : ICommunicationChannel;
    }
}
