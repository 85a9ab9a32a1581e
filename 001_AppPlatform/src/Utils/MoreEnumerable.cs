/*
 * Adds a DistinctBy extension that keeps the first element for each key a selector produces and
 * drops later elements with an equal key. Argument checks run when the method is called, while the
 * filtering runs lazily as the result is enumerated.
 */
using System;
using System.Collections.Generic;

namespace App.Platform.Utils
{
  /// <summary>
  /// Extension to LinqTo Objects
  /// </summary>
  public static class MoreEnumerable
  {
    /// <summary>
    /// Distinct elements of a sequence by keySelector.
    /// </summary>
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>
        (this IEnumerable<TSource> source,
         Func<TSource, TKey> keySelector)
    {
      // Passing a null comparer makes the HashSet use the key type's default equality.
      return DistinctBy(source, keySelector, null);
    }

    /// <summary>
    /// Distinct elements of a sequence by keySelector.
    /// </summary>
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>
        (this IEnumerable<TSource> source,
         Func<TSource, TKey> keySelector,
         IEqualityComparer<TKey> comparer)
    {
      // The checks sit outside the iterator method, so bad arguments throw at the call rather than
      // at the first MoveNext.
      if (source == null) throw new ArgumentNullException("source");
      if (keySelector == null) throw new ArgumentNullException("keySelector");
      return DistinctByImpl(source, keySelector, comparer);
    }

    private static IEnumerable<TSource> DistinctByImpl<TSource, TKey>
        (IEnumerable<TSource> source,
         Func<TSource, TKey> keySelector,
         IEqualityComparer<TKey> comparer)
    {
      // Add returns false for a key already seen, so for keys 1,2,1 the third element is skipped
      // and the first one wins.
      var knownKeys = new HashSet<TKey>(comparer);
      foreach (var element in source)
      {
        if (knownKeys.Add(keySelector(element)))
          yield return element;
      }
    }
  }
}
