/*
 * Syncs a reordered observable collection in place to match a new list, using moves, inserts and
 * removals instead of a reset. It also flattens sequences into header and item view models for
 * grouped lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Platform.Utils;
using App.Platform.ViewModels;

namespace App.Platform.Extensions
{
    public static class ObservableExtensions
    {
        public static void UpdateCollection<T>(this ReorderedObservableCollection<T> collection,
            IList<T> newCollection)
        {
            if (newCollection == null || newCollection.Count == 0)
            {
                collection.Clear();
                return;
            }

            // Walks the new list in order; after step i, the first i+1 slots match it. Example:
            // going from [A,B,C] to [C,A], C moves from 2 to 0, A is already at 1, and the
            // trailing B is removed.
            var index = 0;
            foreach (var r in newCollection)
            {
                if (collection.Count > index)
                {
                    var idx = collection.IndexOf(r);
                    if (idx < 0)
                        collection.Insert(index, r);
                    else if (idx > index)
                        collection.Move(idx, index);
                    else
                    {
                        // Reached when r is already at index, or was found earlier because it is a
                        // duplicate; in that second case the extra copy is inserted. Example:
                        // [A,B] to [A,A] inserts A at 1, and B is trimmed later.
                        if (!EqualityComparer<T>.Default.Equals(collection[index], r))
                            collection.Insert(index, r);
                    }
                }
                else
                    collection.Add(r);

                index++;
            }

            // index now equals newCollection.Count, so this drops the leftover items at the tail.
            while (collection.Count > newCollection.Count)
                collection.RemoveAt(index);
        }

        public static IEnumerable<object> GroupCollection<T>(this IEnumerable<T> collection,
            Func<T, string> condition)
        {
            if (collection == null)
                return null;

            StringElementViewModel category = null;
            var elements = new List<object>();
            foreach (var item in collection)
            {
                // A header is added only when the key changes from the last header, so input
                // should be ordered by key. Keys A, A, B give header A, two items, header B, one
                // item. A null key adds no header.
                var conditionKey = condition.Invoke(item);
                var viewModelKey = new StringElementViewModel(conditionKey);
                if (conditionKey != null)
                {
                    if (category?.Model != viewModelKey.Model)
                    {
                        elements.Add(viewModelKey);
                        category = viewModelKey;
                    }
                }

                elements.Add(new ElementViewModel(item));
            }

            return elements;
        }

        public static IEnumerable<object> GroupCollection<T>(this IEnumerable<T> collection)
        {
            if (collection == null)
                return null;

            var elements = new List<object>();
            foreach (var item in collection)
            {
                switch (item)
                {
                    case string stringKey:
                        elements.Add(new StringElementViewModel(stringKey));
                        break;
                    default:
                        elements.Add(new ElementViewModel(item));
                        break;
                }
            }

            return elements;
        }
    }
}
