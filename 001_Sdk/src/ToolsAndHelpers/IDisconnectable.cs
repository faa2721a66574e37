using System;
using System.Reactive;

namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// Something that can be disconnected, such as a device or a connection.
    /// </summary>
    public interface IDisconnectable : IEquatable<IDisconnectable>
    {
        /// <summary>
        /// Gets whether it is still connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets an observable that notifies when it is disconnected.
        /// </summary>
        IObservable<Unit> OnDisconnect { get; }

        /// <summary>
        /// Tells whether <paramref name="other"/> stands for the same thing.
        /// </summary>
        bool IsEqual(IDisconnectable other);
    }
}
