/*
 * Wraps a Dictionary and routes Add, the indexer setter, Remove and Clear through virtual AddItem,
 * SetItem, RemoveItem and ClearItems, which subclasses can override. After a successful change,
 * and only while no update batch is open, each of these calls OnChanged, which sets the Changed
 * bit in m_Flags and raises DictionaryChanged. BeginUpdate and EndUpdate adjust a nesting counter,
 * and any nonzero count silences notifications. Reads, lookups and enumeration go straight to the
 * inner dictionary.
 */
using GrapeCity.Documents.OpenType;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.Documents.Common
{
	internal class ObservableDictionary<TKey, TValue> :
		IDictionary<TKey, TValue>,
		IReadOnlyDictionary<TKey, TValue>,
		IDictionary,
		IObservableCollectionEx,
		IList
	{
		/// <summary>
		/// Bit masks for m_Flags: c_flgChanged is the Changed bit, and c_flgMax equals the highest
		/// bit defined here.
		/// </summary>
		private protected const int c_flgChanged = 1;
		private protected const int c_flgMax = 1;
		/// <summary>
		/// Backing store; its comparer decides key equality for every lookup and write.
		/// </summary>
		protected readonly Dictionary<TKey, TValue> m_Items;
		private protected int m_Flags;
		/// <summary>
		/// Depth of open BeginUpdate calls; notifications fire only when it is exactly zero.
		/// </summary>
		int m_UpdateCount;

		public ObservableDictionary()
		{
			m_Items = new Dictionary<TKey, TValue>();
		}

		public ObservableDictionary(IEqualityComparer<TKey> comparer)
		{
			m_Items = new Dictionary<TKey, TValue>(comparer);
		}

		protected virtual void OnChanged()
		{
			// Changed is set before the event so handlers already read true; nothing in this class
			// clears it again.
			Changed = true;
			DictionaryChanged?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void AddItem(TKey key, TValue value)
		{
			// A duplicate key makes Dictionary.Add throw before the notification, so a failed add
			// leaves Changed and the event untouched.
			m_Items.Add(key, value);
			if (m_UpdateCount == 0)
				OnChanged();
		}

		protected virtual bool RemoveItem(TKey key)
		{
			// Removing an absent key returns false and raises nothing.
			if (!m_Items.Remove(key))
				return false;

			if (m_UpdateCount == 0)
				OnChanged();

			return true;
		}

		protected virtual void SetItem(TKey key, TValue value)
		{
			// Adds or replaces; notifies even when the new value equals the old one.
			m_Items[key] = value;
			if (m_UpdateCount == 0)
				OnChanged();
		}

		protected virtual void ClearItems()
		{
			// Clearing an empty dictionary is a no-op and raises nothing.
			if (m_Items.Count == 0)
				return;

			m_Items.Clear();
			if (m_UpdateCount == 0)
				OnChanged();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginUpdate()
		{
			// Calls nest: two BeginUpdate calls and one EndUpdate leave the count at 1, still
			// silent.
			++m_UpdateCount;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndUpdate()
		{
			// Only decrements. Reaching zero raises nothing for changes made during the batch, and
			// an extra EndUpdate drives the count to -1, which also silences notifications.
			--m_UpdateCount;
		}

		// IDictionary
		#region IDictionary
		public void Add(TKey key, TValue value)
		{
			AddItem(key, value);
		}

		public void Clear()
		{
			ClearItems();
		}

		public bool ContainsKey(TKey key)
		{
			return m_Items.ContainsKey(key);
		}

		public bool Remove(TKey key)
		{
			return RemoveItem(key);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return m_Items.TryGetValue(key, out value);
		}

		public bool Changed
		{
			get { return BitFlags.GetFlag(m_Flags, c_flgChanged); }
			set { BitFlags.SetFlag(ref m_Flags, c_flgChanged, value); }
		}

		public TValue this[TKey key]
		{
			// Throws KeyNotFoundException for a missing key, as Dictionary does.
			get { return m_Items[key]; }
			set { SetItem(key, value); }
		}

		/// <summary>
		/// Live views of the inner dictionary, not copies.
		/// </summary>
		public ICollection<TKey> Keys => m_Items.Keys;

		public ICollection<TValue> Values => m_Items.Values;

		ICollection<TKey> IDictionary<TKey, TValue>.Keys => m_Items.Keys;

		ICollection<TValue> IDictionary<TKey, TValue>.Values => m_Items.Values;

		public int Count => m_Items.Count;

		public event EventHandler DictionaryChanged;
		#endregion // IDictionary

		// IReadOnlyDictionary
		#region IReadOnlyDictionary
		object IDictionary.this[object key]
		{
			// Casts throw InvalidCastException when the key or value is not of the generic types;
			// the setter goes through SetItem and so notifies.
			get { return this[(TKey)key]; }
			set { this[(TKey)key] = (TValue)value; }
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly => ((ICollection<KeyValuePair<TKey, TValue>>)m_Items).IsReadOnly;

		bool IDictionary.IsReadOnly => ((IDictionary)m_Items).IsReadOnly;

		bool IDictionary.IsFixedSize => ((IDictionary)m_Items).IsFixedSize;

		bool ICollection.IsSynchronized => ((ICollection)m_Items).IsSynchronized;

		object ICollection.SyncRoot => ((ICollection)m_Items).SyncRoot;

		ICollection IDictionary.Keys => ((IDictionary)m_Items).Keys;

		IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys => m_Items.Keys;

		ICollection IDictionary.Values => ((IDictionary)m_Items).Values;

		IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values => m_Items.Values;
		#endregion // IReadOnlyDictionary

		bool IObservableCollectionEx.Changed
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		bool IList.IsFixedSize => throw new NotImplementedException();

		bool IList.IsReadOnly => throw new NotImplementedException();

		int ICollection.Count => throw new NotImplementedException();

		object IList.this[int index]
		{
			get => throw new NotImplementedException();
			set => throw new NotImplementedException();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}

		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return ((IDictionary)m_Items).GetEnumerator();
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> a)
		{
			// Goes through Add, so the notification rules of AddItem apply.
			Add(a.Key, a.Value);
		}

		void IDictionary.Add(object a, object b)
		{
			Add((TKey)a, (TValue)b);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> a)
		{
			return ((ICollection<KeyValuePair<TKey, TValue>>)m_Items).Contains(a);
		}

		bool IDictionary.Contains(object a)
		{
			return ((IDictionary)m_Items).Contains(a);
		}

		void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] a, int b)
		{
			((ICollection<KeyValuePair<TKey, TValue>>)m_Items).CopyTo(a, b);
		}

		void ICollection.CopyTo(Array a, int b)
		{
			((ICollection)m_Items).CopyTo(a, b);
		}

		IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
		{
			return ((IEnumerable<KeyValuePair<TKey, TValue>>)m_Items).GetEnumerator();
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> a)
		{
			return ((ICollection<KeyValuePair<TKey, TValue>>)m_Items).Remove(a);
		}

		void IDictionary.Remove(object a)
		{
			((IDictionary)m_Items).Remove(a);
		}

		int IList.Add(object a)
		{
			// Expects a boxed KeyValuePair; returns Count - 1 after the add, so adding to three
			// entries returns 3.
			var kv = (KeyValuePair<TKey, TValue>)a;
			AddItem(kv.Key, kv.Value);
			return Count - 1;
		}

		void IList.Clear()
		{
			ClearItems();
		}

		bool IList.Contains(object a)
		{
			// Matches only when both key and value are equal.
			return ((ICollection<KeyValuePair<TKey, TValue>>)m_Items).Contains((KeyValuePair<TKey, TValue>)a);
		}

		int IList.IndexOf(object a)
		{
			throw new NotSupportedException();
		}

		void IList.Insert(int a, object b)
		{
			throw new NotSupportedException();
		}

		void IList.Remove(object a)
		{
			((ICollection<KeyValuePair<TKey, TValue>>)m_Items).Remove((KeyValuePair<TKey, TValue>)a);
		}

		void IList.RemoveAt(int a)
		{
			throw new NotSupportedException();
		}
	} // ObservableDictionary
}
