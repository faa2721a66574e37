using System;
using System.Collections.Generic;

namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// A collection whose changes can be observed.
    /// </summary>
    internal interface IObservableCollection<T> : IDisposable
    {
        /// <summary>
        /// Gets an observable that notifies when an item is added.
        /// </summary>
        IObservable<T> ItemAdded { get; }

        /// <summary>
        /// Gets an observable that notifies when an item is removed.
        /// </summary>
        IObservable<T> ItemRemoved { get; }

        /// <summary>
        /// Gets an observable that emits the current items on subscription and again on every change.
        /// </summary>
        IObservable<List<T>> ItemList { get; }

        /// <summary>
        /// Gets a copy of the current items.
        /// </summary>
        List<T> GetValue();
    }
}
