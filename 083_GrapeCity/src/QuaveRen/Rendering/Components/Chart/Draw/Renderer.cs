/*
 * Common base for chart renderers. SetLayer attaches a layer, and the series filtering, marker and
 * legend helpers all read from it, so SetLayer must come first. Subclasses implement Draw and
 * SeriesIndex and may override the measuring, range and legend hooks.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal abstract class Renderer
	{
		private ChartLayer _layer;
		public abstract void Draw(DrawingDevice device);

		// measures and initial layout
		public virtual void Prepare(MeasuringDevice device)
		{
		}

		/// <summary>
		/// Returns the layer's visible series views in their original order.
		/// </summary>
		public virtual IEnumerable GetFilteredSeriesColl()
		{
			ArrayList arrSV = new ArrayList();
			foreach (SeriesView sv in _layer.SeriesViews)
			{
				if (sv.Visible)
					arrSV.Add(sv);
			}
			return arrSV;
		}

		public virtual bool IsAxisRanged => true;

		public virtual bool ClippingRequired => false;

		public virtual AbstractLegendItem[] CreateLegendItems(SeriesView seriesView) => null;

		/// <summary>
		/// Wraps the single index from SeriesIndex in a one-element array, or returns null when
		/// that index is negative.
		/// </summary>
		public virtual int[] SeriesIndexA(SeriesIndexes idx)
		{
			int result = SeriesIndex(idx);
			if (result >= 0)
			{
				int[] arr = new int[1];
				arr[0] = result;
				return arr;
			}
			else
			{
				return null;
			}
		}

		public abstract int SeriesIndex(SeriesIndexes idx);

		internal void SetLayer(ChartLayer layer)
		{
			_layer = layer;
		}

		protected void initMarkerPositions(int i, int i2)
		{}		  
		protected void putMarkerPosition(int seriesNo, int pointNo, PointF pos)
		{
			Layer.MarkerData.PutPosition(seriesNo, pointNo, pos);
		}

		protected void drawLayerMarkers(DrawingDevice device, ChartLayer chartLayer)
		{
			Layer.MarkerData.DrawMarkers(device);
		}   
	  
		/// <summary>
		/// Creates one legend item per distinct point style, ordered by point index, and skips
		/// points whose legend text is empty. For example, styles on points 7 and 2 give items for
		/// 2 and then 7. With no point styles, one item for the whole series is returned.
		/// </summary>
		protected AbstractLegendItem[] stdCreateLegendItems(SeriesView seriesView, StdLegendMarkers legendMarkerShape)
		{
			ArrayList legendItems = new ArrayList();
			Hashtable pointStyles = StdLegendItem.getPointStyles(seriesView);
			if (pointStyles.Count > 0)
			{
				// Different styles are used for some points of the series, so, the 
				// number of legend items must correspond to the number of styles used
				int[] pointIndexes = new int[pointStyles.Count];
				pointStyles.Keys.CopyTo(pointIndexes, 0);
				Array.Sort(pointIndexes);
				foreach (int pointIndex in pointIndexes)
				{
					DataPointStyle pointStyle = pointStyles[pointIndex] as DataPointStyle;
					string legendText = StdLegendItem.getPointLegendText(seriesView, pointStyle.SeriesStyle as SeriesStyle, pointIndex);
					if (legendText.Length > 0)
					{
						StdLegendItem item = new StdLegendItem(legendMarkerShape,
							pointStyle.SeriesStyle as SeriesStyle, legendText,
							pointStyle.Marker);
						legendItems.Add(item);
					}
				}
			}
			else
			{
				// Single common style is used for all points. Just one legend
				// item should be created
				StdLegendItem item = new StdLegendItem(legendMarkerShape, seriesView, seriesView.LegendText);
				legendItems.Add(item);
			}
			return legendItems.ToArray(typeof(AbstractLegendItem)) as AbstractLegendItem[];
		}    

		#region	 properties for axis' ranges computing    
		public ChartLayer Layer => _layer;

		/// <summary>
		/// Passes the range computation straight to the data proxy, and overrides can adjust it.
		/// </summary>
		public virtual void CalcMinMaxValue(SeriesDataProxy dataProvider, out double minValue, out double maxValue)
		{
			dataProvider.CalcMinMaxValue(out minValue, out maxValue);
		}
		#endregion
	}
}
