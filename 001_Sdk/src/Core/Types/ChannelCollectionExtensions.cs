/*
 * Maps each channel collection to its channel assignable to T, or to null when it has none,
 * through SelectNotNull.
 */
using System.Collections.Generic;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core.Types
{
    public static class ChannelCollectionExtensions
    {
        public static IEnumerable<T> SelectChannel<T>(this IEnumerable<IChannelCollection> channelCollections) where T : class, ICommunicationChannel
        {
            return channelCollections.SelectNotNull(channelCollection => channelCollection.TryGetChannel(out T channel) ? channel : null);
        }
    }
}
