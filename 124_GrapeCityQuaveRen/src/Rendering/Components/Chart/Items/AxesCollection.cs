/*
 * A typed list of Axis objects over CollectionBase's inner List. Add returns the new item's index,
 * Item casts the stored object back to Axis, and IndexOf returns -1 for an axis not held.
 */
using System.Collections;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	#region AxesCollection
	/// <summary>
	/// Summary description for AxesCollection.
	/// </summary>
	internal sealed class AxesCollection : System.Collections.CollectionBase
	{
		public int Add( Axis anObject )
		{
			return List.Add( anObject );
		}
		
		public void Remove( Axis anObject )
		{
			List.Remove( anObject );
		}

		public Axis Item( int index ) 
		{
			return (Axis)List[index];
		}

		public int IndexOf( Axis value )
		{
			return List.IndexOf( value );
		}
	}
	#endregion
}
