using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Handlers receive the page that has just entered the collection.
	/// </summary>
	public delegate void PageCollectionEventHandler(object sender, PageCollectionEventArgs e);

	public sealed class PageCollectionEventArgs : System.EventArgs
	{
		public PageCollectionEventArgs(Page value)
		{
			Value = value;
		}

		public Page Value { get; private set; }
	}

	/// <summary>
	/// Represents a typed collection of Page.
	/// </summary>
	public sealed class PageCollection : IList<Page>
	{
		private readonly List<Page> _list = new List<Page>();

		/// <summary>
		/// Initializes a new instance of the PageCollection class.
		/// </summary>
		public PageCollection()
		{
		}

		/// <summary>
		/// Raised when an item is added.
		/// </summary>
		public event PageCollectionEventHandler ItemAdded;

		/// <summary>
		/// Gets the item at the given index and the given container name.
		/// </summary>
		/// <param name="index">The index of the item to retrieve.</param>
		public Page this[int index]
		{
			get { return _list[index]; }
			set
			{
				// Replacing an item also raises ItemAdded, with the new page. The page that was
				// replaced raises no event.
				_list[index] = value;
				OnItemAdded(new PageCollectionEventArgs(value));
			}
		}

		/// <summary>
		/// Adds the given item to the collection.
		/// </summary>
		/// <param name="value">The item to be added.</param>
		public void Add(Page value)
		{
			_list.Add(value);
			OnItemAdded(new PageCollectionEventArgs(value));
		}

		/// <summary>
		/// Gets the index of the given item.
		/// </summary>
		/// <param name="item">The item to find the index of.</param>
		public int IndexOf(Page item)
		{
			return _list.IndexOf(item);
		}

		/// <summary>
		/// Inserts the given item with the given container name at
		/// the given collection index.
		/// </summary>
		/// <param name="index">The index at which the item should be inserted.</param>
		/// <param name="value">The item to insert.</param>
		public void Insert(int index, Page value)
		{
			// Insert raises ItemAdded just as Add does, so handlers see every page that enters the
			// list.
			_list.Insert(index, value);
			OnItemAdded(new PageCollectionEventArgs(value));
		}

		/// <summary>
		/// Copies the collection to the given 1-Dimensional array.
		/// </summary>
		/// <param name="array">The array to which the collection should be copied.</param>
		/// <param name="arrayIndex">The index of the array at which the copying should start.</param>
		public void CopyTo(Page[] array, int arrayIndex)
		{
			_list.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Removes the given item.
		/// </summary>
		/// <param name="value">The item to be removed.</param>
		/// <returns>True if the item was removed, false otherwise.</returns>
		public bool Remove(Page value)
		{
			// Remove, RemoveAt and Clear raise no event, so handlers only hear about pages coming
			// in.
			return _list.Remove(value);
		}

		/// <summary>
		/// Creates a copy of the current collection
		/// </summary>
		/// <returns></returns>
		public Page[] ToArray()
		{
			// This returns a separate array, so changing the array does not change the collection.
			return _list.ToArray();
		}

		#region IEnumerable
		IEnumerator<Page> IEnumerable<Page>.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		/// <summary>
		/// Gets an IEnumerator object that can be used to iterate through the collection.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			// The public GetEnumerator is the non-generic one. A foreach over a PageCollection
			// variable therefore gets object items that are cast to the loop type. The generic
			// enumerator is reached only through IEnumerable<Page>.
			return _list.GetEnumerator();
		}
		#endregion // IEnumerable

		#region ICollection
		/// <summary>
		/// Gets the number of items in the collection.
		/// </summary>
		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>
		/// Removes the item at the given index.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt(int index)
		{
			_list.RemoveAt(index);
		}

		/// <summary>
		/// Gets a value indicating whether the collection is read-only.
		/// </summary>
		public bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		public void Clear()
		{
			_list.Clear();
		}

		/// <summary>
		/// Gets a value indicating whether the given item is in the collection.
		/// </summary>
		/// <param name="item">The item to search for.</param>
		public bool Contains(Page item)
		{
			return _list.Contains(item);
		}
		#endregion // ICollection

		private void OnItemAdded(PageCollectionEventArgs args)
		{
			// With no subscribers, nothing is called.
			if (ItemAdded != null) ItemAdded(this, args);
		}
	}
}
