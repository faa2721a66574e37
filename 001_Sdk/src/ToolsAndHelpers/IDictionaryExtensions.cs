using System;
using System.Collections.Generic;

namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// Extension methods for dictionaries (and JSON objects, which are dictionaries of nodes).
    /// </summary>
    internal static class IDictionaryExtensions
    {
        /// <summary>
        /// Maps the value at <paramref name="key"/>, or returns <paramref name="defaultValue"/> when the key is absent.
        /// </summary>
        public static TResult MapOrDefault<TKey, TValue, TResult>(this IDictionary<TKey, TValue> dictionary, TKey key,
            Func<TValue, TResult> map, TResult defaultValue)
        {
            return dictionary.TryGetValue(key, out var value) ? map(value) : defaultValue;
        }

        /// <summary>
        /// Runs <paramref name="action"/> on the value at <paramref name="key"/> and returns its result, or returns
        /// <paramref name="defaultValue"/> when the key is absent.
        /// </summary>
        public static TResult DoWithDefault<TKey, TValue, TResult>(this IDictionary<TKey, TValue> dictionary, TKey key,
            Func<TValue, TResult> action, TResult defaultValue)
        {
            return dictionary.MapOrDefault(key, action, defaultValue);
        }

        /// <summary>
        /// Gets the value at <paramref name="key"/>, or <paramref name="defaultValue"/> when the key is absent.
        /// </summary>
        public static TValue GetWithDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            return dictionary.TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// Adds every key/value pair of <paramref name="items"/>.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            foreach (var item in items)
            {
                dictionary.Add(item.Key, item.Value);
            }
        }
    }
}
