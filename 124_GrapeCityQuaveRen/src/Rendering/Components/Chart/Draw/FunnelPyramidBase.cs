/*
 * Shared base for funnel and pyramid renderers that draw only the first visible series of a layer.
 * Prepare measures that series' point labels and keeps the largest label size in a shared extent;
 * Draw then subtracts that extent from the layer's world size, places the centre, and hands the
 * remaining area to the subclass's DrawSeriesView. Prepare must therefore run before Draw, or the
 * extent stays empty. PrepareData and CalcGapFactor are helpers that let subclasses turn values
 * and the gap percentage into drawable quantities.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Math = System.Math;
using Shapes = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Base class for Funnel and Pyramid
	/// </summary>
	internal abstract class FunnelPyramidBase : Renderer
	{
		/// <summary>
		/// Widest and tallest label found by CalcLabelExtent, including border margins; zero when
		/// no labels exist.
		/// </summary>
		private SizeF _staticExtent;

		protected SizeF StaticExtent => _staticExtent;

		public override void Prepare(MeasuringDevice device)
		{
			base.Prepare(device);
			SeriesView sv = null;
			// GetFilteredSeriesColl yields at most one series, so sv ends up as that series or
			// null.
			foreach (var obj in GetFilteredSeriesColl())
			{
				sv = (SeriesView) obj;
				break;
			}

			CalcLabelExtent(device, Layer, sv);
		}

		public override void Draw(DrawingDevice device)
		{
			float w = Layer.AxisX.WorldWidth;
			float h = Layer.AxisY.WorldWidth;
			SeriesView sv = null;

			foreach (var obj in GetFilteredSeriesColl())
			{
				sv = (SeriesView) obj;
				break;
			}

			if (sv == null)
			{
				return;
			}

			// Labels take space outside the shape: with a layer 400 wide and labels 100 wide, the
			// shape gets 300 and its centre sits at x 150, or at 250 when labels are placed on the
			// left.
			float width = w - _staticExtent.Width;
			float height = h - _staticExtent.Height;
			PointF center = new PointF(width / 2, _staticExtent.Height / 2);
			SeriesStyleFunnelPyramid style = sv.Style as SeriesStyleFunnelPyramid;
			if (style != null && style.OutsideLabelsPlacement == OutsideLabelPlacement.Left)
			{
				center.X = center.X + _staticExtent.Width;
			}

			DrawSeriesView(device, Layer, center, width, height, sv);
		}

		protected static float CalcGapFactor(int itemCount, SeriesStyleFunnelPyramid seriesStyle)
		{
			if (seriesStyle == null)
			{
				return 0.0f;
			}

			if (itemCount <= 1)
			{
				return seriesStyle.PointGapPct / 100.0f;
			}
		
			// The gap is capped to the percentage left over after the items: for 5 items (100 - 5)
			// / 4 is integer division giving 23, so a 30 percent gap becomes 0.23.
			return Math.Min(seriesStyle.PointGapPct, (100 - itemCount) / (itemCount - 1)) / 100.0f;
		}

		// Goes through the points of the series, finds the largest width and height of the label texts
		// (including the label border) and stores them in the static extent.
		protected void CalcLabelExtent(MeasuringDevice device, ChartLayer layer, SeriesView seriesView)
		{
			float width = 0.0f, height = 0.0f;
			if (seriesView != null && seriesView.Style is SeriesStyleFunnelPyramid)
			{
				int seriesCount = seriesView.Series.Count;
				for (int i = 0; i < seriesCount; i++)
				{
					Marker marker = seriesView.Point[i].Marker;
					if (marker != null && marker.Label != null)
					{
						Label label = marker.Label;

						int margin = 0;
						if (label.BorderLine != null && label.BorderLine.Style != LineStyle.None)
						{
							// The weight is truncated, so a border of 1.5 adds a margin of 1.
							margin = (int) label.BorderLine.Weight;
						}

						Shapes.Text labelText = new Shapes.Text(
							new TextStyle() { Font = label.Font.Font },
							PointF.Empty,
							layer.GetLabelText(seriesView, i, label.Format));

						MeasureTextInfo measureTextInfo = device.MeasureText(labelText);
						// The border margin counts on both sides horizontally but once vertically:
						// a 50 by 12 text with weight 2 gives 54 by 14.
						width = Math.Max(width, (float)measureTextInfo.Bounds.Width + (margin * 2));
						height = Math.Max(height, (float) measureTextInfo.Bounds.Height + margin);
					}
				}
			}
			_staticExtent = new SizeF(width, height);
		}

		protected IList<double> PrepareData(SeriesView sv, out double dataSum)
		{
			var valueCount = sv.Series.Count;
			var sum = sv.Series.CalcAggValue(AggregateFunc.PosSum);
			var calcValues = new List<double>();
			var style = sv.Style as SeriesStyleFunnelPyramid;
			var min = 0.0;
			if (style != null)
			{
				// MinPointHeight is a percentage of the aggregate sum: a sum of 200 and 5 percent
				// give 10, so a value of 4 is raised to 10 and dataSum grows by 10.
				min = ((double)sum * style.MinPointHeight) / 100.0;
			}
			dataSum = 0.0;
			for (int i = 0; i < valueCount; i++)
			{
				double val = sv.Series[i];
				// Empty, zero or negative values are ignored
				if (!sv.Series.IsEmpty(i) && val > 0)
				{
					val = Math.Max(min, val);
					calcValues.Add(val);
					dataSum += val;
				}
			}

			// The list holds only positive, non-empty values, so it can be shorter than the series
			// and its indices need not match point indices.
			return calcValues;
		}

		/// <summary>
		/// Funnel and Pyramid are just simple bar charts
		/// </summary>
		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Bar);
		}

		// Funnel and Pyramid render exactly one series
		public override IEnumerable GetFilteredSeriesColl()
		{
			ArrayList coll = new ArrayList();
			foreach (SeriesView sv in Layer.SeriesViews)
			{
				if (sv.Visible)
				{
					coll.Add(sv);
					break;
				}
			}
			return coll;
		}

		public override int SeriesIndex(SeriesIndexes idx)
		{
			// Only Count (one series) and Value (index 0) are defined; any other request gets -1.
			int count = -1;
			switch (idx)
			{
				case SeriesIndexes.Count:
					count = 1;
					break;
				case SeriesIndexes.Value:
					count = 0;
					break;
			}
			return count;
		}

		protected abstract void DrawSeriesView(DrawingDevice device, ChartLayer chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView sv);
	}
}
