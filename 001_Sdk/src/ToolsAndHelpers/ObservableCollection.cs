/*
 * Keeps a list of the items from a source, each paired with its own disconnect subscription. Add
 * and Remove change the list under one gate and publish ItemAdded or ItemRemoved plus a fresh copy
 * on ItemList. Dispose completes all three streams and drops every subscription; after that, adds
 * and removes do nothing. Source errors are only logged, so the collection keeps its current
 * contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// Thread-safe collection of the items a source emits. An item is removed when its
    /// <see cref="IDisconnectable.OnDisconnect"/> fires; an item equal to one already held is ignored.
    /// </summary>
    internal class ObservableCollection<T> : IObservableCollection<T> where T : IDisconnectable
    {
        private readonly object gate = new object();
        /// <summary>
        /// The subscription object is the key used on removal, because items are matched by IsEqual
        /// rather than by reference.
        /// </summary>
        private readonly List<(T Item, IDisposable Subscription)> entries = new();
        private readonly CompositeDisposable subscriptions = new();
        private readonly Subject<T> itemAdded = new();
        private readonly Subject<T> itemRemoved = new();
        /// <summary>
        /// Starts with an empty list so subscribers get a value at once; each change pushes a new
        /// copy, never the live list.
        /// </summary>
        private readonly BehaviorSubject<List<T>> itemList = new(new List<T>());
        private readonly ILogger logger;
        private bool disposed;

        /// <param name="source">Items to add.</param>
        /// <param name="logger">Logger for errors; may be null.</param>
        public ObservableCollection(IObservable<T> source, ILogger logger)
        {
            this.logger = logger;
            this.subscriptions.Add(source.Subscribe(this.Add, this.OnSourceError));
        }

        public IObservable<T> ItemAdded => this.itemAdded.AsObservable();

        public IObservable<T> ItemRemoved => this.itemRemoved.AsObservable();

        public IObservable<List<T>> ItemList => this.itemList.AsObservable();

        public List<T> GetValue()
        {
            lock (this.gate)
            {
                return this.Snapshot();
            }
        }

        public void Dispose()
        {
            lock (this.gate)
            {
                if (this.disposed)
                {
                    return;
                }

                this.disposed = true;
                // Disposing the composite also disposes every item's disconnect subscription, so
                // no removal follows.
                this.subscriptions.Dispose();
                this.itemAdded.OnCompleted();
                this.itemRemoved.OnCompleted();
                this.itemList.OnCompleted();
            }
        }

        private void Add(T item)
        {
            lock (this.gate)
            {
                // Duplicates are found by checking IsEqual against each held item in a linear
                // scan.
                if (this.disposed || this.entries.Any(entry => entry.Item.IsEqual(item)))
                {
                    return;
                }

                // Created empty so that the entry and its key exist before OnDisconnect is
                // subscribed; it is filled in below.
                var subscription = new SingleAssignmentDisposable();
                this.entries.Add((item, subscription));
                this.subscriptions.Add(subscription);

                // Notifications run inside the lock; a handler on the same thread may call back
                // in, while one on another thread blocks until this returns.
                this.itemAdded.OnNext(item);
                this.itemList.OnNext(this.Snapshot());

                // OnDisconnect may fire at once (e.g. a replayed disconnect); the entry is already in place then.
                subscription.Disposable = item.OnDisconnect
                    .Take(1)
                    .Subscribe(
                        _ => this.Remove(subscription),
                        ex =>
                        {
                            this.logger?.Error(ex, "Disconnect notification of a collection item failed; removing the item.");
                            this.Remove(subscription);
                        });
            }
        }

        private void Remove(IDisposable subscription)
        {
            lock (this.gate)
            {
                // Found by subscription reference, so an entry that was already removed gives -1
                // and is ignored.
                var index = this.entries.FindIndex(entry => ReferenceEquals(entry.Subscription, subscription));
                if (this.disposed || index < 0)
                {
                    return;
                }

                var item = this.entries[index].Item;
                this.entries.RemoveAt(index);
                // Removing it from the composite also disposes the subscription, which ends its
                // Take(1) chain.
                this.subscriptions.Remove(subscription);

                this.itemRemoved.OnNext(item);
                this.itemList.OnNext(this.Snapshot());
            }
        }

        private void OnSourceError(Exception ex)
        {
            this.logger?.Error(ex, "The source of an observable collection failed; no more items will be added.");
        }

        private List<T> Snapshot()
        {
            // A copy, so callers and ItemList subscribers can keep it while the collection
            // changes.
            return this.entries.Select(entry => entry.Item).ToList();
        }
    }
}
