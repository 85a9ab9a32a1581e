/*
 * An ObservableCollection with bulk operations. These write to the inner Items list directly and
 * raise a single Reset notification, rather than one event per element. A separate method swaps in
 * an equal instance in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace App.Platform.Utils
{
  public class ReorderedObservableCollection<T> : ObservableCollection<T>
  {
    public ReorderedObservableCollection()
          : base() { }
    public ReorderedObservableCollection(IEnumerable<T> collection)
          : base(collection) { }

    /// <summary>
    /// IndexOf finds the first equal item and SetItem puts the passed instance there, raising a
    /// Replace event. An item not present is ignored.
    /// </summary>
    public void ReplaceItem(T item)
    {
      var index = Items.IndexOf(item);

      if (index > -1)
      {
        SetItem(index, item);
      }
    }

    public void Replace(IEnumerable<T> items)
    {
      // CheckReentrancy throws if this runs from inside a CollectionChanged handler while other
      // handlers are attached, which keeps the direct Items edits from racing notifications.
      CheckReentrancy();
      Items.Clear();

      foreach (var i in items)
        Items.Add(i);

      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public void AddRange(IEnumerable<T> items)
    {
      CheckReentrancy();

      foreach (var i in items)
        Items.Add(i);

      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public void RemoveRange(IEnumerable<T> items)
    {
      CheckReentrancy();

      // Remove deletes only the first equal element for each entry in items.
      foreach (var updatedItem in items)
        Items.Remove(updatedItem);

      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }
  }
}
