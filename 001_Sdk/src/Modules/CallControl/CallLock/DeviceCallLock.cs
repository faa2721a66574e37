using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Modules.CallControl.CallLock
{
    /// <summary>
    /// Callcontrol for <see cref="IDevice"/> level
    /// </summary>
    internal class DeviceCallLock : IDeviceCallLock
    {
        private readonly IConnectionCallLock connectionCallLock;
        private readonly IDevice device;

        /// <summary>
        /// Starts at false. The BehaviorSubject replays the latest value to new subscribers.
        /// </summary>
        private readonly BehaviorSubject<bool> lockHeldSubj =
            new(false);

        private readonly ILogger logger;

        /// <summary>
        /// The held set is mutated in place through Value and then re-emitted, so subscribers
        /// receive the same set instance each time.
        /// </summary>
        private readonly BehaviorSubject<HashSet<string>> currentLocks =
            new(new HashSet<string>());

        /// <summary>
        /// Ends the ConnectionAdded and ConnectionRemoved watchers and pending new-connection
        /// attempts through TakeUntil.
        /// </summary>
        private readonly Subject<System.Reactive.Unit> lockReleaseEvent = new();

        /// <summary>
        /// Represents true or false depending on if lock is achieved or not
        /// </summary>
        public IObservable<bool> LockHeld
        {
            get => lockHeldSubj;
        }

        public DeviceCallLock(IConnectionCallLock connectionCallLock, IDevice device, ILogger logger)
        {
            this.connectionCallLock = connectionCallLock;
            this.device = device;
            this.logger = logger;
        }

        /// <summary>
        /// Try to acquire call lock on any connected device
        /// </summary>
        /// <returns>Emits true when the lock was acquired on all connections, otherwise false</returns>
        public IObservable<bool> TryTakeCallLock()
        {
            // Snapshot taken at call time. Its count is what the acquired locks are compared
            // against.
            var currentConnections = device.CurrentConnections;
            // Failed connections add an empty string, which the HashSet collapses into one entry.
            // For example, with 3 connections and one failure the set is {a, b, ""}; after
            // removing "" it holds 2, which differs from 3, so the locks are released and false is
            // returned.
            var allAcquiredLocks = new HashSet<string>();

            var tryTakeCallLock = Observable
                .Defer(() =>
                {
                    return currentConnections
                        .ToObservable()
                        .SelectMany(connection =>
                        {
                            return TakeSingleCallLock(connection)
                                .Catch<string, Exception>(ex =>
                                {
                                    logger.WriteException(ex, StackLayer.NetLib);
                                    // The error is swallowed so that one failing connection does
                                    // not abort the attempts on the others.
                                    return Observable.Return("");
                                });
                        })
                        // lets accumulate the tokens
                        .Do(result =>
                        {
                            allAcquiredLocks.Add(result);
                        });
                });

            var lockAcquired = tryTakeCallLock
                .TakeLast(1) // only lets take the last one. We're not interested in all events along the way
                .Select(_ =>
                {
                    allAcquiredLocks.RemoveWhere(id => string.IsNullOrEmpty(id));

                    // Update the subject
                    currentLocks.OnNext(allAcquiredLocks);

                    // Process the result
                    if (allAcquiredLocks.Count != currentConnections.Count)
                    {
                        // In case we can't acquire call lock on all connections, release them
                        ReleaseCallLock();
                        // ReleaseCallLock has released the partial locks and fired
                        // lockReleaseEvent before false is returned.
                        return false;
                    }

                    lockHeldSubj.OnNext(true);
                    return true;
                })
                .DefaultIfEmpty(false) // no connections to lock
                .ShareLast();

            // After we've got our initial lock result, we want to listen for new connections being added and so on to maintain the lock alive
            lockAcquired.Subscribe(hasLock =>
            {
                // Connection watchers are started only when every connection was locked.
                if (!hasLock)
                {
                    return;
                }

                AcquireLockOnNewConnectionEmit();
                ReleaseLockOnRemovedConnectionEmit();
            });

            // Return the observable with the lock result
            return lockAcquired;
        }

        /// <summary>
        /// Defer issues a fresh request on each subscription, so every retry sends a new request. A
        /// refused lock becomes an error. On success the emitted id comes from the response, not
        /// from the connection.
        /// </summary>
        private IObservable<string> TakeSingleCallLock(IConnection connection)
        {
            var result = Observable
                .Defer(() => connectionCallLock.TryTakeCallLock(connection.Id.TransportId));

            return result
                .Select(response =>
                {
                    return response.Acquired
                        ? Observable.Return(response.TransportId)
                        : Observable.Throw<string>(new SdkUsageException(
                            $"Failed to acquire call lock on connection {connection.Id.TransportId}"));
                })
                .Switch();
        }

        /// <summary>
        /// If a new device is connected whilst we're in a lockheld state, acquire the lock
        /// </summary>
        private void AcquireLockOnNewConnectionEmit()
        {
            // TakeUntil sits on both the outer and inner streams so that a release also cancels
            // in-flight attempts.
            device.ConnectionAdded
                .TakeUntil(lockReleaseEvent)
                .Subscribe(newConnection =>
                {
                    TakeSingleCallLock(newConnection)
                        .TakeUntil(lockReleaseEvent)
                        .Select(singleLock =>
                        {
                            // Adding happens as a side effect inside Select. Once RetryWhen gives
                            // up, the error is only logged; this connection stays unlocked while
                            // the others keep their locks.
                            currentLocks.Value.Add(singleLock);
                            currentLocks.OnNext(currentLocks.Value);

                            return Observable.Return(System.Reactive.Unit.Default);
                        })
                        .RetryWhen(RxHelpers.ScalingRetryStrategy(3, 500))
                        .Subscribe(
                            Noop.Param,
                            err =>
                            {
                                logger.Write(
                                    "Failed to acquire the call lock on a new connection. Another softphone running an old SDK has most likely acquired this lock. " +
                                    $"Full error: {err}.",
                                    LogLevel.Warning,
                                    StackLayer.NetLib
                                );
                            },
                            Noop.Void
                        );
                });
        }

        /// <summary>
        /// If a device is disconnected, release the lock for that device
        /// </summary>
        private void ReleaseLockOnRemovedConnectionEmit()
        {
            device.ConnectionRemoved
                .TakeUntil(lockReleaseEvent)
                .Subscribe(removedConnection =>
                {
                    // This may clear lockHeld if it removes the last held lock.
                    ReleaseSingleCallLock(removedConnection.Id.TransportId);
                });
        }

        /// <summary>
        /// Release call lock for all locked devices, regardless if they are locked or not.
        /// Should be called after use
        /// </summary>
        public void ReleaseCallLock()
        {
            // Signalled first so the watchers stop before the locks are released.
            lockReleaseEvent.OnNext(System.Reactive.Unit.Default);

            // Copied because ReleaseSingleCallLock removes entries, and modifying a HashSet while
            // enumerating it throws.
            var currentLocks = this.currentLocks.Value.ToList();
            currentLocks.ForEach(transportId =>
            {
                ReleaseSingleCallLock(transportId);
            });

            this.currentLocks.Value.Clear();
            // An empty set is emitted even when no locks were held.
            this.currentLocks.OnNext(this.currentLocks.Value);
        }

        private void ReleaseSingleCallLock(string transportId)
        {
            // The release is sent even when the id is not in the held set.
            connectionCallLock.ReleaseCallLock(transportId);

            currentLocks.Value.Remove(transportId);
            currentLocks.OnNext(currentLocks.Value);

            // Check if we're lost our lock on all devices or that we don't have any more devices
            if (currentLocks.Value.Count == 0 || device.CurrentConnections.Count == 0)
            {
                // While some locks remain and a connection exists, lockHeld stays true.
                lockReleaseEvent.OnNext(System.Reactive.Unit.Default);
                lockHeldSubj.OnNext(false);
            }
        }
    }
}
