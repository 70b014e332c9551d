/*
 * Shared drawing for funnel and pyramid renderers, which use only the first visible series. Draw
 * sizes the chart from the axis world widths, narrowing the width to the layer's Z scale for 3D
 * subclasses under non-rectangular projection. It then subtracts the largest label size found by
 * CalcLabelExtent, moves the plane origin to half the Z scale, and passes the centre and remaining
 * size to the subclass's DrawSeriesView. PrepareData gives subclasses the non-empty values with
 * their original indexes, each raised to a minimum share of the total.
 */
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;



namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	#region FunnelPyramidBase class

	///<summary>
	///System class. Base for 2D- and 3D-rendered pyramids and funnels.
	///</summary>
	///<remarks>
	///<para> Class does not have public constructors.</para>
	///</remarks>
	internal abstract class FunnelPyramidBase : Renderer
	{
		#region Ctor
		protected FunnelPyramidBase(ChartLayer layer) : base(layer) 
		{
		}
		#endregion

		#region Abstract methods
		protected abstract void DrawSeriesView(Device device, ChartLayer chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView sv);
		#endregion

		#region Renderer implementation
		public override void Draw(Device device, ref GrapeCity.QuaveRen.Chart.Markers.LayerDrawContext layerDrawContext)
		{
			// Calculate screen size of the Pyramid. We can't calculate it in the constructor because of
			// we need a prepared network for calculations, See  ChartLayer.RecalcLayout().
			float fWidth = this.Layer.AxisX.WorldWidth;

			// Only Pyramid3D and Funnel3D count as 3D here.
			bool is3d = (this is GrapeCity.QuaveRen.Chart.Core.Draw.Pyramid3D) || (this is GrapeCity.QuaveRen.Chart.Core.Draw.Funnel3D);
			if ( device.Projection != Projection.Rectangular && is3d )
			{
				fWidth = System.Math.Min(Layer._zScaleFactor, fWidth);
			}

			float fHeight = this.Layer.AxisY.WorldWidth;

			SeriesView firstSeries = null;
			// We need the first only. By requirement of q44332.
			foreach (SeriesView sv in GetFilteredSeriesColl()) 
			{
				firstSeries = sv;
				break;
			}
			if (firstSeries == null)
				return;

			SizeF staticSize;
			CalcLabelExtent(device, firstSeries, out staticSize);
			// E.g. an axis width of 500 with labels 120 wide leaves 380 for the shape.
			float layerBaseWidth = fWidth - staticSize.Width;
			float layerBaseHeight = fHeight - staticSize.Height;
			
			// Calculate funnel center. Sets just so that the funnel works
			PointF funnelCenter = new PointF((this.Layer.AxisX.WorldWidth - staticSize.Width) / 2, staticSize.Height / 2);			
			SeriesStyleFunnelPyramid funnelStyle = firstSeries.Style as SeriesStyleFunnelPyramid;
			if (funnelStyle != null && funnelStyle.OutsideLabelsPlacement == OutsideLabelsPlacements.Left)
				funnelCenter.X += staticSize.Width;			
			
			// Draw pyramid			
			using (new Device.StateKeeper(device))
			{
				Vector3d org = device.LastPlaneOrigin;
				// Z is set to half the layer's Z scale; StateKeeper restores the previous state
				// afterwards.
				org.Z = this.Layer._zScaleFactor * 0.5f;
				device.SetPlane(org, device.LastPlaneOx, device.LastPlaneOy);
				DrawSeriesView(device, this.Layer, funnelCenter, layerBaseWidth, layerBaseHeight, firstSeries);
			}
		}
		
		/// <summary>
		/// Measures every point label's text in its font and keeps the largest width and height. A
		/// visible border adds twice its weight to the width and once to the height, e.g. 40x12
		/// text with border 2 gives 44x14. The result is zero when the style is not
		/// SeriesStyleFunnelPyramid or no point has a label.
		/// </summary>
		protected void CalcLabelExtent(Device device, SeriesView seriesView, out SizeF staticSize)
		{			
			float maxWidth = 0;
			float maxHeight	= 0;

			if(seriesView.Style is SeriesStyleFunnelPyramid)
			{
				// Calculate max point border
				int seriesCount = seriesView.Series.Count;
				for(int i = 0; i < seriesCount; i++)					
				{
					Marker marker = seriesView.Point[i].Marker;
					if(marker != null && marker.Label != null)
					{
						Label label = marker.Label;
						int borderWeight = 0;
						if(label.BorderLine != null && label.BorderLine.Style != LineDashStyle.Empty)
							borderWeight = label.BorderLine.Weight;

						GrapeCity.QuaveRen.Chart.Graphics.Shapes.Text lb = new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Text(new TextStyle(){ Font = label.Font.SysFont}, PointF.Empty, this.Layer.GetLabelText(seriesView, i, label.Format));
						MeasureTextInfo mti = device.MeasureText(lb);
						maxWidth = System.Math.Max(maxWidth, mti.Bounds.Width + borderWeight * 2);
						maxHeight = System.Math.Max(maxHeight, mti.Bounds.Height + borderWeight);
					}
				}
			}
						
			staticSize = new SizeF(maxWidth, maxHeight);
		}
		#endregion

		#region Data preparation
		internal struct IndexedValue
		{
			public int Index;
			public double Value;

			public IndexedValue(int index, double value)
			{
				Index = index;
				Value = value;
			}

		    /// <summary>
		    /// True for zero and for any negative value.
		    /// </summary>
		    public bool IsZero => Value <= System.Double.Epsilon;
		}

		/// <summary>
		/// Returns the non-empty points in order, each value raised to at least MinPointHeight
		/// percent of the series' positive-sum aggregate: with a sum of 200 and MinPointHeight 5, a
		/// value of 3 becomes 10. dataSum totals the raised values, so it can exceed that
		/// aggregate. Index keeps the series index, so skipped empty points do not shift later
		/// ones.
		/// </summary>
		protected IndexedValue[] PrepareData(SeriesView sv, out double dataSum)
		{
			int dataCount = sv.Series.Count;
			double sumValue = sv.Series.CalcAggValue(AggregateFunc.PosSum);

			ArrayList values = new ArrayList(dataCount);

			// This must always work, because first series must have FunnelPyramidProperies
			SeriesStyleFunnelPyramid sp = sv.Style as SeriesStyleFunnelPyramid;		
			double  minValueForPoint = 0;
			if (sp != null)
			{
				// Calc min for any point (if computed less - set this one)
				minValueForPoint = sumValue * (double)sp.MinPointHeight / 100.0;
			}

			dataSum = 0;
			for(int i = 0; i < dataCount; ++i)
				if (!sv.Series.IsEmpty(i))
				{
					double value = System.Math.Max(minValueForPoint, sv.Series[i]);
					values.Add(new IndexedValue(i, value));
					dataSum += value;
				}
			return (IndexedValue[])values.ToArray(typeof(IndexedValue));
		}
		#endregion

		#region Legend items
		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return CreateLegendItems(seriesView, StdLegendMarkers.Bar);
		}
		#endregion

		#region Series indexer

		/// <summary>
		/// Stops at the first visible series, so the list holds zero or one item.
		/// </summary>
		public override IEnumerable GetFilteredSeriesColl()
		{
			ArrayList filteredSeries = new ArrayList();
			foreach (SeriesView sv in Layer.SeriesViews)
				if (sv.Visible)
				{
					filteredSeries.Add(sv);
					break; // We need the first visible series only.
				}
			return filteredSeries;
		}

		/// <summary>
		/// One value series, at index 0; other index kinds give -1.
		/// </summary>
		public override int SeriesIndex(SeriesIndexes idx)
		{
			int result = -1;
			switch(idx)
			{
				case SeriesIndexes.Count:
					result	= 1;
					break;
				case SeriesIndexes.Value:
					result = 0;
					break;
			}
			return result;
		}
		#endregion
	}

	#endregion
}
