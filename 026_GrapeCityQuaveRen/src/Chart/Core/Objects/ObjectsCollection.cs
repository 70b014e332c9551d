#region Using directives
using System;
using System.Collections;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>Chart objects collection</summary>
	internal class ObjectsCollection : System.Collections.CollectionBase
	{
		/// <summary>Add a new object</summary>
		/// <param name="anObject"></param>
		/// <returns></returns>
		public int Add(ChartObject anObject)
		{
			// A typed wrapper over CollectionBase. Add returns the new item's index.
			return List.Add( anObject );
		}

		/// <summary>Remove the object</summary>
		/// <param name="anObject"></param>
		public void Remove(ChartObject anObject)
		{
			List.Remove(anObject);
		}

		/// <summary>Collection indexer</summary>
		/// <param name="index">index</param>
		/// <returns></returns>
		public ChartObject Item(int index)
		{
			return (ChartObject)List[index];
		}

		/// <summary>Gets index of the object</summary>
		/// <param name="value">Object in quetion</param>
		/// <returns></returns>
		public int IndexOf(ChartObject value)
		{
			return List.IndexOf( value );
		}
	}
}
