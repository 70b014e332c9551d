using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common
{
  /// <summary>
  /// Describes a change of a collection.
  /// </summary>
  public sealed class NotifyCollectionChangedEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes arguments describing a replaced item.
    /// </summary>
    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, object newItem, object oldItem, int index)
    {
      Action = action;
      NewStartingIndex = OldStartingIndex = index;
      OldItems = new List<object> { oldItem }.AsReadOnly();
      NewItems = new List<object> { newItem }.AsReadOnly();
    }

    /// <summary>
    /// Initializes arguments describing a single changed item.
    /// </summary>
    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, object changedItem, int index)
    {
      Action = action;
      NewStartingIndex = OldStartingIndex = index;
      // An Add event reports its item only as new and a Remove event only as old; other actions
      // report it in both lists.
      var items = new List<object> { changedItem }.AsReadOnly();
      if (action != NotifyCollectionChangedAction.Remove)
        NewItems = items;
      if (action != NotifyCollectionChangedAction.Add)
        OldItems = items;
    }

    /// <summary>
    /// Initializes arguments describing a change without items.
    /// </summary>
    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action)
    {
      // Both item lists stay null and both indexes stay 0 for a Reset, so listeners must check for
      // null.
      Action = action;
    }

    /// <summary>
    /// Gets the kind of change.
    /// </summary>
    public NotifyCollectionChangedAction Action { get; private set; }

    /// <summary>
    /// Gets the index of new items.
    /// </summary>
    public int NewStartingIndex { get; private set; }

    /// <summary>
    /// Gets the index of old items.
    /// </summary>
    public int OldStartingIndex { get; private set; }

    /// <summary>
    /// Gets the new items.
    /// </summary>
    public IList NewItems { get; private set; }

    /// <summary>
    /// Gets the old items.
    /// </summary>
    public IList OldItems { get; private set; }
  }
}
