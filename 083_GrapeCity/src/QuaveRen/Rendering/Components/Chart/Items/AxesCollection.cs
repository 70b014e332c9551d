/*
 * Stores Axis objects in a CollectionBase, passing add, remove and index lookups to the inner list
 * and casting entries back to Axis on read.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal sealed class AxesCollection : CollectionBase
	{
		public int Add(Axis anObject)
		{
			return List.Add(anObject);
		}

		public void Remove(Axis anObject)
		{
			List.Remove(anObject);
		}
		
		public Axis Item(int index)
		{
			return (Axis)List[index];
		}

		public int IndexOf(Axis value)
		{ 
			return List.IndexOf(value); 
		}
	}
}
