/*
 * A strongly typed list of Axis objects, built on CollectionBase, that adds, removes, finds and
 * fetches axes by index.
 */
using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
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
