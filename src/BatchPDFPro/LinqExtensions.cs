/*
 * Lazily builds sequences that add one item before or after a source, or that project each item
 * with its zero-based position. Nothing runs until the result is enumerated.
 */
using System.Collections.Generic;

namespace BatchPDFPro
{
    public static class LinqExtensions
    {
        /// <summary>
        /// These are declared without this, so they are called as plain static methods, such as
        /// LinqExtensions.Prepend(list, x).
        /// </summary>
        public static IEnumerable<T> Prepend<T>(IEnumerable<T> sequence, T newItem)
        {
            yield return newItem;
            foreach (var item in sequence)
            {
                yield return item;
            }
        }

        public static IEnumerable<T> Append<T>(IEnumerable<T> sequence, T newItem)
        {
            foreach (var item in sequence)
            {
                yield return item;
            }
            yield return newItem;
        }

        public static IEnumerable<TResult> Select<T, TResult>(IEnumerable<T> sequence, System.Func<T, int, TResult> func)
        {
            int index = 0;
            foreach (var item in sequence)
            {
                yield return func(item, index);
                // The index rises after the yield, so items a and b produce func(a, 0) and then
                // func(b, 1).
                ++index;
            }
        }
    }
}
