/*
 * Collections that keep each item's Owner pointing at the collection that holds it. Inserting or
 * setting an item that already has an owner throws. Otherwise the collection becomes the item's
 * owner, and items that are removed, replaced or cleared get a null owner. OwnedSortedDictionary
 * does the same for the values of a sorted list and is itself an owned object, while
 * OwnedKeyedCollection adds a lazily built key-to-item dictionary that CheckKey keeps in step with
 * the list.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Common.Localization;

namespace GrapeCity.Documents.Common
{
  public class OwnedCollection<TItem>: OwnedCollectionBase<TItem> where TItem : IOwnedObject
  {
    /// <summary>
    /// Owners are released before the base clear empties the list, while the items can still be
    /// enumerated.
    /// </summary>
    protected override void ClearItems()
    {
      foreach (var item in this)
      {
        item.Owner = null;
      }
      base.ClearItems();
    }

    protected override void InsertItem(int index, TItem item)
    {
      if (item != null && item.Owner != null)
      {
        throw new Exception(Strings.ItemAlreadyHasOwner);
      }
      base.InsertItem(index, item);
      // The owner is set only after the base insert succeeds, so a failed insert leaves the item
      // unowned; null items are allowed and get no owner.
      if (item != null)
        item.Owner = this;
    }

    protected override void RemoveItem(int index)
    {
      // The item is fetched before removal because the index no longer refers to it afterwards.
      var item = this[index];
      base.RemoveItem(index);
      if (item != null)
        item.Owner = null;
    }

    protected override void SetItem(int index, TItem item)
    {
      if (item != null && item.Owner != null)
      {
        throw new Exception(Strings.ItemAlreadyHasOwner);
      }
      var prev = this[index];
      base.SetItem(index, item);
      if (item != null)
        item.Owner = this;
      if (prev != null)
        prev.Owner = null;
    }
  }
  /// <summary>
  /// The owned sorted dictionary.
  /// </summary>
  /// <typeparam name="TKey">The type of keys.</typeparam>
  /// <typeparam name="TValue">The type of values.</typeparam>
  class OwnedSortedDictionary<TKey, TValue> : ObservableSortedList<TKey, TValue>, IOwnedObject where TValue : IOwnedObject
  {
    private object _owner;

    protected virtual void SetOwner(object value)
    {
      _owner = value;
    }

    protected override void ClearItems()
    {
      foreach (var item in this.Values)
      {
        item.Owner = null;
      }
      base.ClearItems();
    }

    protected override void AddItem(TKey key, TValue value)
    {
      if (value != null && value.Owner != null)
      {
        throw new Exception(Strings.ItemAlreadyHasOwner);
      }
      base.AddItem(key, value);
      if (value != null)
        value.Owner = this;
    }

    protected override bool RemoveItem(TKey key)
    {
      // The old value is looked up before removal so its owner can be cleared. The
      // non-short-circuit & requires both that the removal succeeded and that the key existed.
      bool containsKey = this.TryGetValue(key, out var prevItem);
      var res = base.RemoveItem(key);
      if (res & containsKey)
        prevItem.Owner = null;
      return res;
    }

    protected override void SetItem(TKey key, TValue value)
    {
      // Unlike the list versions, a value already owned by this dictionary is accepted, so storing
      // it under a key again does not throw.
      if (value != null && value.Owner != null && value.Owner != this)
      {
        throw new Exception(Strings.ItemAlreadyHasOwner);
      }
      this.TryGetValue(key, out var prevItem);
      base.SetItem(key, value);
      if (value != null)
        value.Owner = this;
      if (prevItem != null)
        prevItem.Owner = null;
    }

    /// <summary>
    /// The owner of the collection.
    /// </summary>
    public object Owner
    {
      get
      {
        return _owner;
      }
      internal set
      {
        // Assigning the same owner again skips SetOwner. The explicit IOwnedObject setter below
        // writes the field directly and does not call SetOwner.
        if (_owner == value) return;
        SetOwner(value);
      }
    }

    object IOwnedObject.Owner
    {
      get
      {
        return _owner;
      }
      set
      {
        _owner = value;
      }
    }   
  }

  /// <summary>
  /// Represents a collection which can return the item by index (like a list) or additionally by key (like a dictionary).
  /// </summary>
  /// <typeparam name="TKey">The type of the keys.</typeparam>
  /// <typeparam name="TItem">The type of the items.</typeparam>
  internal abstract class OwnedKeyedCollection<TKey, TItem> : OwnedCollection<TItem> where TItem : IOwnedObject
  {
    /// <summary>
    /// Null until the first CheckKey and reset to null by ClearItems, so the lookups treat null as
    /// empty.
    /// </summary>
    private Dictionary<TKey, TItem> _dictionary;

    protected abstract TKey GetKeyForItem(TItem item);

    protected override void ClearItems()
    {
      base.ClearItems();
      _dictionary = null;
    }

    protected override void InsertItem(int index, TItem item)
    {
      if (item != null && item.Owner != null)
      {
        throw new Exception(Strings.ItemAlreadyHasOwner);
      }
      // The new key is checked and registered before the list changes, so a duplicate key throws
      // and the list is left unchanged.
      CheckKey(item, default, this.GetKeyForItem(item));
      base.InsertItem(index, item);
    }

    protected override void RemoveItem(int index)
    {
      var item = this[index];
      base.RemoveItem(index);
      _dictionary?.Remove(this.GetKeyForItem(item));
    }

    protected override void SetItem(int index, TItem item)
    {
      if (item != null && item.Owner != null)
      {
        throw new Exception(Strings.ItemAlreadyHasOwner);
      }
      CheckKey(item, default, this.GetKeyForItem(item));
      var prev = this[index];
      base.SetItem(index, item);
      // CheckKey above has already registered the new key; the replaced item's key is dropped
      // here, once the list holds the new item.
      _dictionary?.Remove(this.GetKeyForItem(prev));
    }

    /// <summary>
    /// Adjusts the key in the dictionary.
    /// </summary>
    /// <param name="item">The item which key is changed.</param>
    /// <param name="oldKey">The item's previous key.</param>
    /// <param name="newKey">The item's new key.</param>
    public virtual void CheckKey(TItem item, TKey oldKey, TKey newKey)
    {
      if (_dictionary == null) _dictionary = new Dictionary<TKey, TItem>();

      // A duplicate throws even when newKey already maps to this same item, so each key must be
      // unique across the collection.
      if (_dictionary.ContainsKey(newKey))
      {
        throw new Exception(string.Format(Strings.KeyAlreadyExists, this.GetType().Name, newKey));
      }
      _dictionary.Add(newKey, item);
      // The entry for oldKey is removed only when it differs from newKey and maps to this item.
      if (oldKey != null && !EqualityComparer<TKey>.Default.Equals(oldKey, newKey)
          && _dictionary.TryGetValue(oldKey, out var oldItem) && EqualityComparer<TItem>.Default.Equals(oldItem, item))
        _dictionary.Remove(oldKey);
    }

    public int IndexOfKey(TKey key)
    {
      // Returns -1 for not found, the same as the list's IndexOf. A found item is then located
      // with IndexOf, which scans the list.
      if (_dictionary == null || _dictionary.Count == 0) return -1;
      if (!_dictionary.TryGetValue(key, out var item))
        return -1;
      return base.IndexOf(item);
    }

    public bool TryGetValue(TKey key, out TItem item)
    {
      if (_dictionary == null)
      {
        item = default;
        return false;
      }
      return _dictionary.TryGetValue(key, out item);
    }
  }

}
