using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common
{
  /// <summary>
  /// Collection that notifies listeners about changes of its items.
  /// </summary>
  public class ObservableCollection<T> : Collection<T>, INotifyPropertyChanged, INotificationCollection<T>, IItemCollection<T>, INotifyCollectionChanged
  {
    /// <summary>
    /// Handlers of the collection changed event.
    /// </summary>
    protected NotifyCollectionChangedEventHandler CollectionChangedHandler;

    /// <summary>
    /// Initializes a collection wrapping the specified list.
    /// </summary>
    /// <param name="data">Initial items.</param>
    public ObservableCollection(IList<T> data) : base(data)
    {
    }

    /// <summary>
    /// Initializes an empty collection.
    /// </summary>
    public ObservableCollection()
    {
    }

    /// <summary>
    /// Occurs when the collection changes.
    /// </summary>
    public event NotifyCollectionChangedEventHandler CollectionChanged
    {
      // Routing through virtual methods lets derived collections change how handlers are stored.
      add { AddCollectionChanged(value); }
      remove { RemoveCollectionChanged(value); }
    }

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Removes all items and raises a reset notification.
    /// </summary>
    protected override void ClearItems()
    {
      // Reset carries no items, so listeners that must release items should read them before
      // clearing.
      base.ClearItems();
      RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    /// Replaces an item and raises a replace notification.
    /// </summary>
    protected override void SetItem(int index, T item)
    {
      base.SetItem(index, item);
      RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, index));
    }

    /// <summary>
    /// Inserts an item and raises an add notification.
    /// </summary>
    protected override void InsertItem(int index, T item)
    {
      base.InsertItem(index, item);
      RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
    }

    /// <summary>
    /// Removes an item and raises a remove notification.
    /// </summary>
    protected override void RemoveItem(int index)
    {
      // The removed item is read before removal because it is gone afterwards; an out-of-range
      // index gives default(T) here and then base.RemoveItem throws, so no event is raised.
      var removedItem = index < Count ? this[index] : default(T);
      base.RemoveItem(index);
      RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItem, index));
    }

    private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
    {
      // Copying the delegate first keeps a handler removed on another thread from leaving a null
      // invocation.
      var handler = CollectionChangedHandler;
      if (handler != null)
      {
        handler(this, args);
      }
    }

    /// <summary>
    /// Subscribes a collection changed handler.
    /// </summary>
    protected virtual void AddCollectionChanged(NotifyCollectionChangedEventHandler handler)
    {
      CollectionChangedHandler += handler;
    }

    /// <summary>
    /// Unsubscribes a collection changed handler.
    /// </summary>
    protected virtual void RemoveCollectionChanged(NotifyCollectionChangedEventHandler handler)
    {
      CollectionChangedHandler -= handler;
    }
  }
}
