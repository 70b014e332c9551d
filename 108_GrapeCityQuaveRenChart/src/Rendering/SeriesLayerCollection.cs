/*
 * Keeps an ordered list of SeriesLayer objects and gives each inserted layer the collection's
 * PlotAreaLayout as its owner. AssignPositions spreads the layers that have no Position evenly
 * over 0 to 1.
 */
using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class SeriesLayerCollection : CollectionBase
	{
		public SeriesLayerCollection(PlotAreaLayout owner)
		{
			this.owner = owner;
		}

		#region fields and their accessors

		private PlotAreaLayout owner;

		#endregion

		public int Add(SeriesLayer newLayer)
		{
			return List.Add(newLayer);
		}

		public void RemoveLayer(SeriesLayer layer)
		{
			List.Remove(layer);
		}

		public SeriesLayer GetLayer(int index)
		{
			return (SeriesLayer) List[index];
		}

		public int IndexOfLayer(SeriesLayer layer)
		{
			return List.IndexOf(layer);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			SeriesLayer layer = value as SeriesLayer;
			if (layer != null)
			{
				// This hook runs for insertions through Add and through the IList interface alike;
				// values that are not layers are left alone.
				layer.owner = this.owner;
			}
		}

		public void AssignPositions()
		{
			ArrayList arrayList = new ArrayList();
			foreach (SeriesLayer layer in this)
			{
				if (float.IsNaN(layer.Position))
				{
					arrayList.Add(layer);
				}
			}
			if (arrayList.Count == 0)
			{
				return;
			}
			// Only layers with NaN positions are placed, each at the centre of an equal share;
			// four of them get 0.125, 0.375, 0.625 and 0.875.
			float num = 1f/arrayList.Count;
			for (int i = 0; i < arrayList.Count; i++)
			{
				((SeriesLayer) arrayList[i]).Position = num*(i + 0.5f);
			}
		}
	}
}
