/*
 * A list wrapper over List<T> that never holds null. Add, Insert and the indexer setter throw
 * ArgumentNullException for null. Contains, IndexOf and Remove answer a null query directly,
 * without searching the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Expressions
{
	internal class NonNullList<T> : IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable
		where T : class
	{
		private readonly List<T> _items = new List<T>();

		private void CheckValue(object value, string paramterName)
		{
			if (value == null)
				throw new ArgumentNullException(paramterName);
		}

		public T this[int index]
		{
			get
			{
				return this._items[index];
			}
			set
			{
				this.CheckValue((object)value, "value");
				this._items[index] = value;
			}
		}

		public int Count
		{
			get
			{
				return this._items.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public void Add(T item)
		{
			this.CheckValue((object)item, "item");
			this._items.Add(item);
		}

		public void Clear()
		{
			this._items.Clear();
		}

		/// <summary>
		/// A null query returns false, and IndexOf returns -1, because no stored item can be null.
		/// </summary>
		public bool Contains(T item)
		{
			if ((object)item != null)
				return this._items.Contains(item);
			else
				return false;
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			this._items.CopyTo(array, arrayIndex);
		}

		public IEnumerator<T> GetEnumerator()
		{
			// The List<T> enumerator is boxed, so modifying the list during enumeration still
			// throws as it does for List<T>.
			return (IEnumerator<T>)this._items.GetEnumerator();
		}

		public int IndexOf(T item)
		{
			if ((object)item != null)
				return this._items.IndexOf(item);
			else
				return -1;
		}

		public void Insert(int index, T item)
		{
			this.CheckValue((object)item, "item");
			this._items.Insert(index, item);
		}

		public bool Remove(T item)
		{
			if ((object)item != null)
				return this._items.Remove(item);
			else
				return false;
		}

		public void RemoveAt(int index)
		{
			this._items.RemoveAt(index);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)this._items).GetEnumerator();
		}
	}
}
