/*
 * Typed collection of chart layers owned by a plot area. Inserting a layer sets its PlotArea to
 * the owner. AutoLayoutZ gives every layer whose Z is still NaN an evenly spaced Z in (0, 1].
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Utility;

	internal class ChartLayerCollection : CollectionBase
	{
		#region declaration & initialization
		private PlotArea parent;

		public ChartLayerCollection(PlotArea parent)
		{
			this.parent = parent;
		}
		#endregion

		public int Add(ChartLayer newLayer)
		{
			return List.Add(newLayer);
		}

		public void Remove(ChartLayer layer)
		{
			List.Remove(layer);
		}

		public ChartLayer Item(int index)
		{
			return (ChartLayer) List[index];
		}

		public int IndexOf(ChartLayer layer)
		{
			return List.IndexOf(layer);
		}

		/// <summary>
		/// CollectionBase calls this after Add and after inserts through the IList, so every stored
		/// layer points at this plot area.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			ChartLayer layer = value as ChartLayer;
			if (layer != null)
				layer.PlotArea = this.parent;
		}

		public void AutoLayoutZ()
		{
			ArrayList arr = new ArrayList();
			foreach (ChartLayer layer in this)
				if (Single.IsNaN(layer.Z))
					arr.Add(layer);

			if (arr.Count == 0)
				return;

			// Example: three layers with NaN Z get 1/3, 2/3 and 1 in collection order. Layers that
			// already have a Z keep it.
			float dZ = 1f/arr.Count;
			for (int i = 0; i < arr.Count; i++)
			{
				ChartLayer layer = (ChartLayer)arr[i];
				layer.Z = dZ * (i+1);
			}
		}
	}
}
