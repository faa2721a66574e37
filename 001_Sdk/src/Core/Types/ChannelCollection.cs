/*
 * Stores communication channels keyed by their concrete runtime type and looks them up by any type
 * they are assignable to. If two channels share a concrete type, ToDictionary throws in the
 * constructor.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Fenlario.NET.Sdk.Core.Types
{
    internal class ChannelCollection : IChannelCollection
    {
        private readonly Dictionary<System.Type, ICommunicationChannel> channels;

        public ChannelCollection(params ICommunicationChannel[] channels) : this(channels.AsEnumerable())
        {
        }

        public ChannelCollection(IEnumerable<ICommunicationChannel> channels)
        {
            this.channels = channels.ToDictionary(c => c.GetType(), c => c);
        }

        public IEnumerator<ICommunicationChannel> GetEnumerator()
        {
            return channels.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool HasChannel<T>() where T : ICommunicationChannel
        {
            return TryGetChannel(out T _);
        }

        public T GetChannel<T>() where T : ICommunicationChannel
        {
            if (!TryGetChannel(out T channel))
            {
                // GetChannel turns a missing channel into an SdkUsageException that names the
                // requested type, while HasChannel and TryGetChannel report a miss as false.
                throw new SdkUsageException("Unsupported communication channel type. This connection does not support " + typeof(T).Name);
            }
            return channel;
        }

        public bool TryGetChannel<T>(out T channel) where T : ICommunicationChannel
        {
            var requestedChannelType = typeof(T);
            // The match uses IsAssignableFrom, so asking for an interface or base type returns a
            // stored channel that implements it. When several match, the choice follows the
            // dictionary's enumeration order.
            var existingChannel = channels
                .Where(a => requestedChannelType.IsAssignableFrom(a.Key))
                .Select(c => c.Value)
                .FirstOrDefault();
            if (existingChannel != null)
            {
                channel = (T) existingChannel;
                return true;
            }

            channel = default;
            return false;
        }
    }
}
