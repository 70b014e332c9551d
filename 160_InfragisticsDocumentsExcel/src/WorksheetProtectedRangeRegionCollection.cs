using System;
using System.Collections.Generic;
using System.Text;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Regions covered by one protected range. Each added region must belong to the owner's
	/// worksheet. Null is rejected, but duplicates are not.
	/// </summary>
	internal class WorksheetProtectedRangeRegionCollection : ICollection<WorksheetRegion>
	{
		#region Constructor

		internal WorksheetProtectedRangeRegionCollection(WorksheetProtectedRange owner)
		{
			_owner = owner;
			_items = new List<WorksheetRegion>();
		}

		#endregion Constructor

		#region Properties

		#region Public Properties

		#region Count

        /// <summary>
        /// Returns the number of items contained in the collection
        /// </summary>
        /// <value>A number of items contained in the collection</value>
        #endregion // Count
        public int Count
        {
            get { return _items.Count; }
        }

		#region IsReadOnly

		/// <summary>
		/// Returns false to indicate that the collection is read/write
		/// </summary>
		#endregion // IsReadOnly
		public bool IsReadOnly
		{
			// The collection reports itself as read/write, yet Add still validates every item, so
			// callers must expect exceptions from it.
			get { return false; }
		}


		#endregion Public Properties

        #endregion Properties

		#region Methods

		#region Public Methods

		#region Add
		/// <summary>
		/// Adds an item to the collection
		/// </summary>
		/// <param name="item">The item to add to the collection</param>
		#endregion // Add
		public void Add(WorksheetRegion item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			// The worksheet check applies only when the owner has a worksheet. While the owner's
			// Worksheet is null, a region from any sheet is accepted.
			if (_owner.Worksheet != null && item.Worksheet != _owner.Worksheet)
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_RangeFromOtherWorksheetThanProtectedRange"), "item");

			_items.Add(item);
		}

		#region Clear
		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		#endregion // Clear
		public void Clear()
		{
			_items.Clear();
		}

		#region Contains
		/// <summary>
		/// Determines if the collection contains an item
		/// </summary>
		/// <param name="item">The item to look for in the collection</param>
		/// <returns>True if the item was found in the collection, otherwise false</returns>
		#endregion // Contains
		public bool Contains(WorksheetRegion item)
		{
			return _items.Contains(item);
		}

		#region Copies items from collection
		/// <summary>
		/// Copies the items in the collection to a member of System.Array
		/// </summary>
		/// <param name="array">An object of System.Array that is the destination of the items copied from System.Collections.IListSource</param>
		/// <param name="arrayIndex">The zero-based starting index in the destination array</param>
		#endregion // Copies items from collection
		public void CopyTo(WorksheetRegion[] array, int arrayIndex)
		{
			// Throws as List.CopyTo does when the array is null or too small from arrayIndex
			// onward.
			_items.CopyTo(array, arrayIndex);
		}

		#region Remove
		/// <summary>
		/// Removes an item from the collection.
		/// </summary>
		/// <param name="item">The item to remove from the collection.</param>
		/// <returns>True if the item was removed from the collection, otherwise false</returns>
		#endregion // Remove
		public bool Remove(WorksheetRegion item)
		{
			// Follows List semantics and removes only the first match. A region that was added
			// twice stays in the collection once.
			return _items.Remove(item);
		}

		#region GetEnumerator

		public IEnumerator<WorksheetRegion> GetEnumerator()
		{
			return  _items.GetEnumerator();
		}

		#endregion

		#endregion Public Methods

		#region Private/Internal Methods

		#region System.Collections.IEnumerable Members
		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>An enumerator that can be used to iterate through the collection.</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// Non-generic enumeration uses the typed enumerator, so both walk the same list.
			return this.GetEnumerator();
		}
		#endregion

		#endregion Private/Internal Methods	

		#endregion Methods

		#region Private Fields

		private WorksheetProtectedRange _owner;
		// item value collection
		private List<WorksheetRegion> _items;

		#endregion Private Fields
	} 
}
