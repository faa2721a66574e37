using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// Extension methods for enumerables.
    /// </summary>
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// Projects each element and drops the null results.
        /// </summary>
        public static IEnumerable<TResult> SelectNotNull<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
            where TResult : class
        {
            return source
                .Select(selector)
                .Where(result => result != null);
        }

        /// <summary>
        /// Tells whether <paramref name="source"/> contains every element of <paramref name="items"/>.
        /// </summary>
        public static bool ContainsAll<T>(this IEnumerable<T> source, IEnumerable<T> items, IEqualityComparer<T> comparer)
        {
            return items.All(item => source.Contains(item, comparer));
        }
    }
}
