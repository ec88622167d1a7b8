/*
 * Adds two LINQ-style extensions: a dictionary builder that keeps the first element for each key
 * instead of throwing on duplicates, and an index lookup that matches elements by a projected
 * criteria value.
 */
using System.Collections.Generic;

namespace System.Linq
{
    public static class LinqHelper
    {
        public static Dictionary<TKey, TElement> FastToDictionary<TSource, TKey, TElement>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (keySelector == null)
                throw new ArgumentNullException("keySelector");
            if (elementSelector == null)
                throw new ArgumentNullException("elementSelector");

            var resultDict = new Dictionary<TKey, TElement>();
            foreach (var selectSource in source)
            {
                var key = keySelector(selectSource);
                // Duplicate keys are skipped, so the first element wins and elementSelector is not
                // called for later ones; e.g. a1 and a2 both keyed "a" yield { a:
                // elementSelector(a1) }.
                if (!resultDict.ContainsKey(key))
                {
                    resultDict.Add(key, elementSelector(selectSource));
                }
            }

            return resultDict;
        }

        /// <summary>
        /// Returns the index of the first element whose criteria value equals the criteria value of obj.
        /// </summary>
        public static int IndexOfBy<TSource>(this IEnumerable<TSource> source, TSource obj, Func<TSource, object> criteria)
        {
            // The whole source is projected into a list, then List.IndexOf compares the criteria
            // values with Equals; the result is -1 when nothing matches.
            return source.Select(x => criteria(x)).ToList().IndexOf(criteria(obj));
        }
    }
}
