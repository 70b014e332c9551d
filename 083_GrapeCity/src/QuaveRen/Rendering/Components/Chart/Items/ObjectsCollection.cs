/*
 * Typed CollectionBase of chart objects, with add, remove, index lookup and a read-only indexer
 * that casts entries back to ChartObject.
 */
using System;
using System.Collections;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	#region Objects collection
	internal sealed class ObjectsCollection : CollectionBase
	{
		public int Add(ChartObject anObject)
		{
			return List.Add(anObject);
		}

		public void Remove(ChartObject anObject)
		{
			List.Remove(anObject);
		}

		public ChartObject this[int index] 
		{ 
			get
			{
				return (ChartObject)List[index];
			} 
		}

		public int IndexOf(ChartObject value)
		{
			return List.IndexOf(value);
		}
	}
	#endregion
}
