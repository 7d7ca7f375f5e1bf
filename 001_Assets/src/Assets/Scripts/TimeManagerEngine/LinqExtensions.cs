/*
 * Thin wrappers over Enumerable that can also be called as explicit static methods, plus a few
 * extension helpers for iteration, sorting and random picks.
 */
namespace TimeManagerEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    // Помощники для коллекций; вызываются и как статические методы, и как расширения.
    public static class LinqExtensions
    {
        public static bool Any<T>(IEnumerable<T> source, Func<T, bool> predicate)
        {
            return Enumerable.Any(source, predicate);
        }

        public static int Count<T>(IEnumerable<T> source, Func<T, bool> predicate)
        {
            return Enumerable.Count(source, predicate);
        }

        public static T FirstOrDefault<T>(IEnumerable<T> source, Func<T, bool> predicate)
        {
            return Enumerable.FirstOrDefault(source, predicate);
        }

        public static List<T> ToList<T>(IEnumerable<T> source)
        {
            return Enumerable.ToList(source);
        }

        public static IEnumerable<T> Where<T>(IEnumerable<T> source, Func<T, bool> predicate)
        {
            return Enumerable.Where(source, predicate);
        }

        /// <summary>
        /// Iterates a ToList snapshot, so the action may add items to or remove items from the
        /// source collection without breaking enumeration.
        /// </summary>
        public static void Do<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source.ToList())
            {
                action(item);
            }
        }

        // Устойчивая сортировка: less(a, b) - a должен стоять раньше b.
        public static IEnumerable<T> SortBy<T>(this IEnumerable<T> source, Func<T, T, bool> less, bool isStable = true)
        {
            // less becomes a comparer that returns -1 if a is less, 1 if b is less, and 0
            // otherwise. OrderBy is stable whatever isStable says, and the result is built
            // eagerly. For example, less = (x, y) => x < y on [3, 1, 2] gives [1, 2, 3].
            return source.OrderBy(a => a, Comparer<T>.Create((a, b) => less(a, b) ? -1 : (less(b, a) ? 1 : 0))).ToList();
        }

        public static T RandomElement<T>(this IList<T> source)
        {
            // The integer Range excludes its upper bound, so the index is 0 to Count-1. An empty
            // list makes the indexer throw.
            return source[UnityEngine.Random.Range(0, source.Count)];
        }

        public static int IndexOf<T>(this T[] array, T value)
        {
            return Array.IndexOf(array, value);
        }
    }
}
