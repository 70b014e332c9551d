namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Typed list of the graphical primitives.
	/// </summary>
	internal sealed class AxisCollection2 : System.Collections.CollectionBase
	{
		/// <summary>
		/// Adds the specified item to this list.
		/// </summary>
		/// <param name="anObject">The item to add.</param>
		/// <returns>The position of the given item inside this list.</returns>
		public int Add( ChartAxis2 anObject )
		{
			// Returns the index assigned by the underlying list, which is the previous count
			// because items are always appended at the end.
			return this.List.Add( anObject );
		}

		/// <summary>
		/// Removes specified item.
		/// </summary>
		/// <param name="anObject">The item to remove.</param>
		public void Remove( ChartAxis2 anObject )
		{
			this.List.Remove( anObject );
		}

		/// <summary>
		/// Returns a item at a specified index.
		/// </summary>
		/// <param name="index"> Index of the item.</param>
		/// <returns> The item at the specified index.</returns>
		public ChartAxis2 Item( int index )
		{
			// Throws when the index is out of range, and throws an invalid cast if a non-axis item
			// was added through the untyped list.
			return (ChartAxis2)this.List[index];
		}

		/// <summary>
		/// Returns an index of the given item in the list.
		/// </summary>
		/// <param name="value">Item.</param>
		/// <returns>Index of the item.</returns>
		public int IndexOf( ChartAxis2 value )
		{
			return this.List.IndexOf( value );
		}
	}
}
