using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
	/// <summary>
	/// Represents a collection of smart tag items.
	/// </summary>
	public sealed class DesignerActionItemCollection : CollectionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DesignerActionItemCollection"/>
		/// class.
		/// </summary>
		public DesignerActionItemCollection()
		{
		}

		/// <summary>
		/// Adds a smart tag item to the <see cref="DesignerActionItemCollection"/>.
		/// </summary>
		/// <param name="value">The item to add to the collection.</param>
		/// <returns>The index of the newly added item.</returns>
		public int Add(DesignerActionItem value)
		{
			// InnerList bypasses the CollectionBase OnInsert and OnValidate hooks, so nothing
			// checks the item and a null reference is stored like any other item.
			return InnerList.Add(value);
		}

		/// <summary>
		/// Returns a value that indicates whether the specified smart tag item is in the
		/// collection.
		/// </summary>
		/// <param name="value">The item to search for in the collection.</param>
		/// <returns><b>True</b> if the item was found; otherwise, <b>false</b>.</returns>
		public bool Contains(DesignerActionItem value)
		{
			return InnerList.Contains(value);
		}

		/// <summary>
		/// Gets or sets the <see cref="DesignerActionItem"/> at the specified index.
		/// </summary>
		/// <param name="index">The index of the item to get or set.</param>
		/// <returns>The <see cref="DesignerActionItem"/> at the specified index.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">The specified index was
		/// out of range.</exception>
		public DesignerActionItem this[int index]
		{
			get
			{
				// The "as" cast yields null instead of throwing when the slot holds null; only
				// DesignerActionItem references can be stored through this class's own members.
				return InnerList[index] as DesignerActionItem;
			}
			set
			{
				// Replacing a slot keeps the count and the positions of all other items unchanged.
				InnerList[index] = value;
			}
		}

		/// <summary>
		/// Removes the specified smart tag item from the collection.
		/// </summary>
		/// <param name="item">The item to remove from the collection.</param>
		public void Remove(DesignerActionItem item)
		{
			// Only the first matching item is removed, and removing an item that is not in the
			// list does nothing without an error.
			InnerList.Remove(item);
		}

		/// <summary>
		/// Inserts a smart tag item into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert the item.</param>
		/// <param name="item">The item to insert into the collection.</param>
		public void Insert(int index, DesignerActionItem item)
		{
			// An index equal to Count appends the item; a larger or negative index throws
			// ArgumentOutOfRangeException.
			InnerList.Insert(index, item);
		}

		/// <summary>
		/// Returns the zero-based index of the specified smart tag item in the collection.
		/// </summary>
		/// <param name="item">The item to find in the collection.</param>
		/// <returns>The zero-based index of the item, or -1 if it was not found.</returns>
		public int IndexOf(DesignerActionItem item)
		{
			return InnerList.IndexOf(item);
		}

		/// <summary>
		/// Copies the items of the collection to an array.
		/// </summary>
		/// <param name="items">An array of <see cref="DesignerActionItem"/>
		/// objects that receives the items of the collection.</param>
		/// <param name="index">The zero-based index in the array at which copying begins.</param>
		/// <exception cref="System.ArgumentNullException">The specified item array was
		/// null.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">The specified index was
		/// less than zero.</exception>
		/// <exception cref="System.ArgumentException">The array of items was
		/// multidimensional.-or-The specified index plus the number of items in the
		/// collection was larger than the length of the array.</exception>
		public void CopyTo(DesignerActionItem[] items, int index)
		{
			// The target array needs room from index onward; for example, three items copied at
			// index 2 need a length of at least 5.
			InnerList.CopyTo(items, index);
		}
	}
}
