/*
 * Typed wrapper over CollectionBase that stores AxisBase2 objects; GetAt casts each stored item
 * back by index.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class ItemCollection2 : System.Collections.CollectionBase
	{
		public int Add(AxisBase2 anObject)
		{
			return List.Add(anObject);
		}

		public void Remove(AxisBase2 item)
		{
			List.Remove(item);
		}

		public AxisBase2 GetAt(int index)
		{
			return (AxisBase2)List[index];
		}

		public int IndexOf(AxisBase2 item)
		{
			return List.IndexOf(item);
		}
	}
}
