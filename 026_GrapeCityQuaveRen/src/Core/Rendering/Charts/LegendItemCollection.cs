namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Typed list of the chart elements.
	/// </summary>
	internal class LegendItemCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Adds the specified item to this list.
		/// </summary>
		/// <param name="anObject">The item to add.</param>
		/// <returns>The position of the given item inside this list.</returns>
		public int Add( LegendItem3 anObject )
		{
			return List.Add( anObject );
		}

		/// <summary>
		/// Removes specified item.
		/// </summary>
		/// <param name="anObject">The item to remove.</param>
		public void Remove( LegendItem3 anObject )
		{
			List.Remove( anObject );
		}

		/// <summary>
		/// Returns a item at a specified index.
		/// </summary>
		/// <param name="index"> Index of the item.</param>
		/// <returns>The item at the specified index.</returns>
		public LegendItem3 Item( int index )
		{
			// Throws when the index is out of range, and throws an invalid cast if a foreign item
			// was added through the untyped list.
			return (LegendItem3)List[index];
		}

		/// <summary>
		/// Returns an index of the given item in the list.
		/// </summary>
		/// <param name="value">The item to search for.</param>
		/// <returns>
		/// The index of the specified item in this list,
		/// or -1 if that item was not found in the list.
		/// </returns>
		public int IndexOf( LegendItem3 value )
		{
			return List.IndexOf( value );
		}
	}
}
