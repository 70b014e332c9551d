using System;
using System.Collections;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data
{
	/// <summary>
	/// Represents the Collection of the DataObjectNavigator instances.
	/// </summary>
	/// <seealso cref="IDataObjectNavigatorService"/>
	[Serializable]
	internal sealed class DataObjectNavigatorCollection : CollectionBase
	{
		/// <summary>
		/// Gets or sets the item in specified position.
		/// </summary>
        public DataObjectNavigator this[int index]
		{
			get { return List[index] as DataObjectNavigator; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Returns true if collection contains specified item.
		/// </summary>
		/// <param name="dataObjectNavigator">The item to test for.</param>
		/// <returns>Returns true if collection contains specified item, false otherwise.</returns>
		public bool Contains(DataObjectNavigator dataObjectNavigator)
		{
			return InnerList.Contains(dataObjectNavigator);
		}

		/// <summary>
		/// Adds a specified DataObjectNavigator instance to the end of the collection.
		/// </summary>
		/// <param name="item">The DataObjectNavigator instance to add.</param>
		/// <returns>Returns the position into which the new element was inserted.</returns>
		public int Add(DataObjectNavigator item)
		{
			return List.Add(item);
		}

		/// <summary>
		/// Inserts a specified DataObjectNavigator instance into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert the DataObjectNavigator instance.</param>
		/// <param name="item">The DataObjectNavigator instance to insert.</param>
		public void Insert(int index, DataObjectNavigator item)
		{
			List.Insert(index, item);
		}

		/// <summary>
		/// Returns the zero-based index of the first occurrence of a value in the <see cref="DataObjectNavigatorCollection"/>.
		/// </summary>
		/// <param name="item">The DataObjectNavigator instance to locate.</param>
		/// <returns>Returns a non-negative number that is the position of the DataObjectNavigator instance equal to the item.</returns>
		public int IndexOf(DataObjectNavigator item)
		{
			return List.IndexOf(item);
		}

		/// <summary>
		/// Removes a specified DataObjectNavigator instance from the collection.
		/// </summary>
		/// <param name="item">The DataObjectNavigator instance to remove.</param>
		public void Remove(DataObjectNavigator item)
		{
			List.Remove(item);
		}
	}
}
