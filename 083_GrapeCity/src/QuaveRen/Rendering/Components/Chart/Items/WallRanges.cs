/*
 * A typed list of WallRange items over CollectionBase; there is no indexer, so items are read with
 * Item or with foreach, as Wall does.
 */
using System.Collections;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Summary description for WallRanges.
	/// </summary>
	internal class WallRanges : CollectionBase
	{
		public int Add(WallRange anObject)
		{
			return List.Add(anObject);
		}

		public void Remove(WallRange anObject)
		{
			List.Remove(anObject);
		}

		public WallRange Item(int index)
		{
			return (WallRange)List[index];
		}

		public int IndexOf(WallRange value)
		{
			return List.IndexOf(value);
		}


	}
}
