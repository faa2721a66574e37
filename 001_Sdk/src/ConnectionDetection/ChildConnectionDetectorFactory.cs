/*
 * Holds the event factory and connection factory once and hands them to a new
 * ChildConnectionDetector for each parent event. Each dongle connection therefore gets its own
 * detector and its own set of known children.
 */
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    internal class ChildConnectionDetectorFactory : IChildConnectionDetectorFactory
    {
        private readonly IConnectionEventFactory connectionEventFactory;
        private readonly IConnectionFactory connectionFactory;

        public ChildConnectionDetectorFactory(IConnectionEventFactory connectionEventFactory, IConnectionFactory connectionFactory)
        {
            this.connectionEventFactory = connectionEventFactory;
            this.connectionFactory = connectionFactory;
        }

        public IChildConnectionDetector CreateDetectorForParent(IConnectionEvent parentEvent)
        {
            return new ChildConnectionDetector(parentEvent, connectionEventFactory, connectionFactory);
        }
    }
}
