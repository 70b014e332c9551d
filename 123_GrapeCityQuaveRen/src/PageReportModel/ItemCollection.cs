using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	///   Represents the strongly typed collection of items, which allows the call of an event handler whenever the collection is modified.
	///   </summary>
	/// <remarks>
	///   Added as a replacement for <see cref="System.Collections.CollectionBase"/>.
	///   </remarks>
	/// <typeparam name="T">
	///   Specifies the type of the items contained in the collection and the type of the parameter in the event methods..
	///   </typeparam>
	[Serializable]
	public class ItemCollection<T> : IList<T>
	{
		private readonly List<T> _items = new List<T>();

		/// <summary>
		/// Both events share the added-handler delegate type. ItemRemoved receives the index and
		/// value the item had before it was removed.
		/// </summary>
		internal event CollectionItemAddedHandler<T> ItemAdded;
		internal event CollectionItemAddedHandler<T> ItemRemoved;

		/// <inheritdoc />
		public int Count => _items.Count;

		/// <inheritdoc />
		public bool IsReadOnly { get; } = false;

		/// <inheritdoc />
		public T this[int index]
		{
			get => _items[index];
			set
			{
				// Replacing an item raises ItemAdded with the new value at that index. No
				// ItemRemoved is raised for the value it replaced.
				_items[index] = value;
				OnItemAdded(index, value);
			}
		}

		/// <inheritdoc />
		public int IndexOf(T item)
		{
			return _items.IndexOf(item);
		}

		public T[] ToArray()
		{
			return _items.ToArray();
		}

		/// <summary>
		///   Adds an object to the end of the collection. 
		/// </summary>
		/// <param name="item">The object to be added to the end of the collection.</param>
		/// <returns>The zero-based index at which the item has been added.</returns>
		public int Add(T item)
		{
			// The current count is the index of the new slot, so with 3 items the new one lands at
			// index 3.
			int index = _items.Count;
			Insert(index, item);
			return index;
		}

		void ICollection<T>.Add(T item)
		{
			Add(item);
		}

		/// <summary>
		///   Removes all elements from the collection.
		///   </summary>
		public void Clear()
		{
			// Clear raises neither ItemAdded nor ItemRemoved.
			_items.Clear();
		}

		/// <inheritdoc />
		public bool Contains(T item)
		{
			return _items.Contains(item);
		}

		/// <inheritdoc />
		public void CopyTo(T[] array, int arrayIndex)
		{
			_items.CopyTo(array, arrayIndex);
		}

		/// <summary>
		///   Adds the elements of the specified collection to the end of the collection. 
		/// </summary>
		/// <param name="collection">
		///   The collection whose elements will be added to the end of the collection. 
		///   </param>
		public void AddRange(IEnumerable<T> collection)
		{
			// A null source is ignored rather than rejected. Each element goes through Add, so
			// ItemAdded fires once per element.
			if (collection == null)
				return;

			foreach (var value in collection)
				Add(value);
		}

		/// <inheritdoc />
		public void Insert(int index, T item)
		{
			_items.Insert(index, item);
			OnItemAdded(index, item);
		}

		private void OnItemAdded(int index, T item)
		{
			// The handler is copied to a local so that an unsubscribe between the check and the
			// call cannot leave it null.
			var eventHandler = ItemAdded;
			if (eventHandler != null)
				eventHandler(this, new ItemChangeArgs<T>(index, item));
		}

		/// <inheritdoc />
		public bool Remove(T item)
		{
			// Matching uses List<T>.IndexOf, so only the first equal item is removed.
			int index = _items.IndexOf(item);
			if (index < 0)
				return false;

			RemoveAt(index);
			return true;
		}

		/// <inheritdoc />
		public void RemoveAt(int index)
		{
			var eventHandler = ItemRemoved;
			if (eventHandler != null)
			{
				// The item is read before removal so the event can report its value. Handlers run
				// after the list has already changed.
				var item = this._items[index];
				this._items.RemoveAt(index);
				eventHandler(this, new ItemChangeArgs<T>(index, item));
				return;
			}

			this._items.RemoveAt(index);
		}

		/// <inheritdoc />
		public IEnumerator<T> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		/// <inheritdoc />
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
