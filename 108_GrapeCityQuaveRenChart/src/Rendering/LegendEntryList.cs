/*
 * Strongly typed CollectionBase of LegendEntry objects; Legend.PrepareRender walks it in order and
 * appends custom items after the series markers.
 */
#region Using Directives
using System;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Graphics;
#endregion

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class LegendEntryList : System.Collections.CollectionBase
	{
		// Methods

		public int Add(LegendEntry anObject)
		{
			return this.List.Add(anObject);
		}
		public void Remove(LegendEntry item)
		{
			this.List.Remove(item);
		}

		public int IndexOf(LegendEntry item)
		{
			return this.List.IndexOf(item);
		}

		public LegendEntry GetItem(int index)
		{
		   return ((LegendEntry)this.List[index]);
		}
	}
}
