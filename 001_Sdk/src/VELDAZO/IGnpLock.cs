using System;
using System.Threading.Tasks;

namespace Fenlario.NET.Sdk.VELDAZO
{
    interface IGnpLock
    {
        /// <summary>
        /// Acquires a GNP lock for the transport. This lock must be acquired before the connection is open and must be held
        /// for the duration the connection is open so that we don't perform multiple connection probes in parallel on the same
        /// HID transport.
        /// 
        /// The lock is on a per-transport ID basis.
        /// </summary>
        /// <param name="transportId">The transport ID of tbe device.</param>
        /// <returns>The GNP lock token that identifies the lock, or null if the call timed out.</returns>
        IObservable<string> AcquireGnpLock(string transportId);

        /// <summary>
        ///  Releases a previously acquired GNP lock.
        /// </summary>
        /// <param name="transportId">The transport ID of tbe device.</param>
        /// <param name="token">The GNP lock token that identifies the lock.</param>
        void ReleaseGnpLock(string transportId, string token);

        /// <summary>
        /// Task-based alternative to acquire and release. The returned IDisposable lets callers
        /// scope the hold with a using block, which matters because the lock must last while the
        /// connection is open.
        /// </summary>
        Task<IDisposable> CreateGnpLockContext(string transportId);
    }
}
