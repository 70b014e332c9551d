using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Typed list of the text ornament settings.
	/// </summary>
	internal sealed class ChartAreaCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Adds the specified item to this list.
		/// </summary>
		/// <param name="anObject">The item to add.</param>
		/// <returns>The position of the given item inside this list.</returns>
		public int Add( ChartArea2 anObject )
		{
			return List.Add( anObject );
		}

		/// <summary>
		/// Removes specified item.
		/// </summary>
		/// <param name="anObject">The item to remove.</param>
		public void Remove( ChartArea2 anObject )
		{
			List.Remove( anObject );
		}

		public ChartArea2 this[int index]
		{
			get
			{
				return (ChartArea2)List[index];
			}
		}

		/// <summary>
		/// Returns the index of specified item in this list.
		/// </summary>
		/// <param name="value">The item to search for.</param>
		/// <returns>
		/// The index of the specified item in this list,
		/// or -1 if that item was not found in the list.
		/// </returns>
		public int IndexOf( ChartArea2 value )
		{
			return List.IndexOf( value );
		}
	};
}
