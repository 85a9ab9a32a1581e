/*
 * Builds a dictionary from a sequence. It skips elements whose key is null and keeps only the
 * first element for each repeated key, so it does not throw where ToDictionary would.
 */
using System;
using System.Collections.Generic;

namespace App.Platform.Utils
{
    public static class DictionaryHelper
    {
        public static IDictionary<TKey, TValue> ToDictionaryEx<TElement, TKey, TValue>(
            this IEnumerable<TElement> source, Func<TElement, TKey> keyGetter, Func<TElement, TValue> valueGetter)
        {
            IDictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
            foreach (var item in source)
            {
                var key = keyGetter(item);
                if (key == null)
                    continue;
                if (dictionary.ContainsKey(key))
                    continue;
                // valueGetter runs only for the elements that are kept.
                dictionary.Add(key, valueGetter(item));
            }

            return dictionary;
        }
    }
}
