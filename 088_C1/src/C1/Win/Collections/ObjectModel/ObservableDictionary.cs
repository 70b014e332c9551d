/*
 * Implements a dictionary as an observable list of key/value pair objects, so bindings see adds
 * and removes as collection changes and value edits as item changes. Each lookup is a linear scan
 * over the list, comparing keys by default equality. Each pair added to the list gets its
 * PropertyChanged hooked, and that hook raises ItemChanged with the pair.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace C1.Win.Collections.ObjectModel
{
    /// <summary>
    /// A mutable pair that raises PropertyChanged for Key or Value only when the new value differs
    /// from the old one.
    /// </summary>
    internal class ObservableKeyValuePair<TKey, TValue> : INotifyPropertyChanged
    {
        private TKey _key;
        public TKey Key
        {
            get
            {
                return _key;
            }
            set
            {
                if (!EqualityComparer<TKey>.Default.Equals(value, _key))
                {
                    _key = value;
                    OnPropertyChanged("Key");
                }
            }
        }
        private TValue _value;
        public TValue Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (!EqualityComparer<TValue>.Default.Equals(value, _value))
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

	/// <summary>
	/// Deafult <see cref="ObservableCollection{T}"/> type providing INotifyPropertyChanged and INotifyCollectionChanged implementation.
	/// </summary>     
	internal class ObservableDictionary<TKey, TValue> : ObservableCollection<ObservableKeyValuePair<TKey, TValue>>, IDictionary<TKey, TValue>
	{
		#region Key/Value Pair
		public void Add(TKey key, TValue value)
		{
			// Null keys are rejected and duplicate keys throw, so adding through this method keeps
			// at most one pair per key.
			if (object.Equals(key, null)) throw new ArgumentNullException("key");
			if (ContainsKey(key)) throw new ArgumentException(" An element with the same key already exists.");
            // The initializer sets Key and Value before InsertItem hooks the pair, so no
            // item-change event fires here; the collection-changed event reports the add.
            Add(new ObservableKeyValuePair<TKey, TValue>() { Key = key, Value = value });
		}

        public ICollection<TKey> Keys
        {
            get
            {
                // Builds a new list on each call, so the result is a snapshot that later changes
                // neither follow nor affect.
                return this.Items.Select(i => i.Key).ToList();
            }
        }

        public bool ContainsKey(TKey key)
        {
            return this.Keys.Contains(key);
        }

		public bool Remove(TKey key)
		{
            // Matches are copied to a list first, since removing from Items while enumerating it
            // would throw; each removal unhooks its pair in RemoveItem.
            var items = this.Items.Where(pair => EqualityComparer<TKey>.Default.Equals(key, pair.Key)).ToList();
			foreach (var item in items)
			{
				this.Remove(item);
			}
			// True if at least one pair matched.
			return items.Count > 0;
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
            // On a miss the out value stays the type default, for example 0 for int, and the
            // result is false.
            value = default(TValue);
            var item = FindItem(key);
			if (object.Equals(item, null))
			{
				return false;
			}
			value = item.Value;
			return true;
		}

		public ICollection<TValue> Values
        {
            get
            {
                return this.Items.Select(i => i.Value).ToList();
            }
        }

		public TValue this[TKey key]
		{
			get
			{
				if (object.Equals(key, null)) throw new ArgumentNullException("key");
                TValue result;
				if (!TryGetValue(key, out result)) 

                    throw new KeyNotFoundException();

				return result;
			}
			set
			{
				// An existing key updates its pair in place, which raises ItemChanged but no
				// collection change; a new key is added and raises a collection change.
				if (ContainsKey(key))
                    FindItem(key).Value = value;
				else
					Add(key, value);
			}
		}

        private ObservableKeyValuePair<TKey, TValue> FindItem(TKey key)
        {
            var searchKey = key;
            // Returns the first pair whose key matches, or null when none does.
            return this.Items.FirstOrDefault(pair => pair.Key.Equals(searchKey));
        }
		#endregion

        #region ICollection<KeyValuePair<TKey,TValue>> Members
        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            this.Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            // Both key and value must match, with the value compared by object.Equals.
            return ContainsKey(item.Key) && object.Equals(this[item.Key], item.Value);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            int index = arrayIndex;
            // Enumerates through the KeyValuePair enumerator below, writing pairs from arrayIndex
            // onward.
            foreach (var pair in this)
            {
                array[index++] = pair;
            }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            return this.Remove(item.Key);
        }
        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> Members

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Yields KeyValuePair structs copied from each stored pair.
            return this.Items.Select(i => new KeyValuePair<TKey, TValue>(i.Key, i.Value)).GetEnumerator();
        }
        #endregion

        #region ObservableCollection<ObservableKeyValuePair<TKey, TValue>>

        public event EventHandler<ItemChangedEventArgs<ObservableKeyValuePair<TKey, TValue>>> ItemChanged;

        protected virtual void OnItemChanged(ItemChangedEventArgs<ObservableKeyValuePair<TKey, TValue>> e)
        {
            if (ItemChanged != null)
            {
                ItemChanged(this, e);
            }
        }

        protected override void ClearItems()
        {
            foreach (var item in Items)
            {
                // Unhooks every pair before the list is cleared.
                item.PropertyChanged -= OnItemChanged;
            }
            base.ClearItems();
        }
        protected override void InsertItem(int index, ObservableKeyValuePair<TKey, TValue> item)
        {
            item.PropertyChanged += OnItemChanged;
            base.InsertItem(index, item);
        }
        protected override void RemoveItem(int index)
        {
            Items[index].PropertyChanged -= OnItemChanged;
            base.RemoveItem(index);
        }
        protected override void SetItem(int index, ObservableKeyValuePair<TKey, TValue> item)
        {
            item.PropertyChanged += OnItemChanged;
            base.SetItem(index, item);
        }
        private void OnItemChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reports the pair whose Key or Value changed; the property name is not passed on.
            OnItemChanged(new ItemChangedEventArgs<ObservableKeyValuePair<TKey, TValue>> { Item = sender as ObservableKeyValuePair<TKey, TValue> });
        }
        #endregion
    }

    /// <summary>
    /// Carries the item that raised a change.
    /// </summary>
    internal class ItemChangedEventArgs<TItem>
    {
        /// <summary>
        /// Returns an item that was changed.
        /// </summary>
        public TItem Item { get; internal set; }
    }
}
