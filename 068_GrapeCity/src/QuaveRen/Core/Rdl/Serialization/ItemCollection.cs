/*
 * Wraps a List<T> as an IList<T> and raises internal events when items enter or leave it. Add,
 * AddRange, Insert and the indexer setter all go through OnItemAdded with the item's position and
 * value. Remove and RemoveAt raise ItemRemoved only after the item has left the list, so handlers
 * see the list without it. Clear empties the list and raises no event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class ItemEventArgs<T>
	{
		public ItemEventArgs(int index, T value)
		{
			Index = index;
			Value = value;
		}

		public T Value { get; private set; }

		public int Index { get; private set; }
	}
}

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Container collection class that supports <see cref="ItemAdded"/> event.
	/// </summary>
	/// <typeparam name="T">Type of the items contained in the collection.</typeparam>
	[Serializable]
	public class ItemCollection<T> : IList<T>
	{
		private readonly List<T> _items = new List<T>();

		public int Count
		{
			get { return _items.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public T this[int index]
		{
			get
			{
				return _items[index];
			}
			set
			{
				_items[index] = value;
				// Replacing an item is reported as an addition at the same index, and no removal
				// event is raised for the old value.
				OnItemAdded(index, value);
			}
		}

		public int IndexOf(T item)
		{
			return _items.IndexOf(item);
		}

		public T[] ToArray()
		{
			return _items.ToArray();
		}

		public int Add(T item)
		{
			// The new index is the count before insertion, so with 3 items Add inserts at 3 and
			// returns 3.
			var index = _items.Count;
			Insert(index, item);
			return index;
		}

		void ICollection<T>.Add(T item)
		{
			Add(item);
		}

		public void Clear()
		{
			_items.Clear();
		}

		public bool Contains(T item)
		{
			return _items.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			_items.CopyTo(array, arrayIndex);
		}

		public void AddRange(IEnumerable<T> collection)
		{
			// A null collection is ignored rather than rejected; the items are added one at a
			// time, so each raises its own ItemAdded event.
			if (collection == null) return;
			foreach (var item in collection)
			{
				Add(item);
			}
		}

		public void Insert(int index, T item)
		{
			_items.Insert(index, item);
			OnItemAdded(index, item);
		}

		private void OnItemAdded(int index, T item)
		{
			ItemAdded?.Invoke(this, new ItemEventArgs<T>(index, item));
		}

		public bool Remove(T item)
		{
			// Only the first item equal under default equality is removed.
			var index = _items.IndexOf(item);
			if (index < 0)
				return false;

			RemoveAt(index);
			return true;
		}

		public void RemoveAt(int index)
		{
			// The event is read once into a local, and the removed value is only fetched when
			// there is a listener to hand it to.
			var eventHandler = ItemRemoved;
			if (eventHandler == null)
			{
				_items.RemoveAt(index);
			}
			else
			{
				var item = _items[index];
				_items.RemoveAt(index);
				eventHandler(this, new ItemEventArgs<T>(index, item));
			}
		}

		internal event ItemAddedHandler<T> ItemAdded;

		internal event ItemAddedHandler<T> ItemRemoved;

		public IEnumerator<T> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
