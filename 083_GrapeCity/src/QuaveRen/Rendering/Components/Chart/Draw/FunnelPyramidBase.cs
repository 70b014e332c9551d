/*
 * Lays out funnel and pyramid charts, which draw only the first visible series. Prepare measures
 * that series' labels into a static extent. Draw subtracts the extent from the chart size, places
 * the shape center and passes the remaining area to the subclass's DrawSeriesView. PrepareData and
 * CalcGapFactor give subclasses the value list and the gap between items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Data;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Utilities;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal abstract class FunnelPyramidBase : Renderer
	{
		/// <summary>
		/// Widest label plus twice its border and tallest label plus its border; zero when the
		/// series lacks a funnel-pyramid style.
		/// </summary>
		private SizeF _staticExtent;

		public override void Prepare(MeasuringDevice device)
		{
			base.Prepare(device);
			SeriesView seriesView = null;
			foreach (SeriesView sv in GetFilteredSeriesColl())
			{
				seriesView = sv;
				break;
			}
			CalcLabelExtent(device, Layer, seriesView);
		}

		public override void Draw(DrawingDevice device)
		{
			float chartWidth = Layer.AxisX.WorldWidth;
			float chartHeight = Layer.AxisY.WorldWidth;
			SeriesView seriesView = null;
			foreach (SeriesView sv in GetFilteredSeriesColl())
			{
				seriesView = sv;
				break;
			}
			if (seriesView == null) return; // something goes wrong

			float layerWidth = chartWidth - _staticExtent.Width;
			float layerHeight = chartHeight - _staticExtent.Height;
			// Center X is half the width left after the label column: width 800 with labels 100
			// wide gives 350, or 450 with labels on the left. Center Y is half a label height.
			PointF center = new PointF(layerWidth / 2, _staticExtent.Height / 2);
			SeriesStyleFunnelPyramid seriesStyle = seriesView.Style as SeriesStyleFunnelPyramid;
			if (seriesStyle != null && seriesStyle.OutsideLabelsPlacement == LabelsPlacement.Left)
				center.X += _staticExtent.Width;
			DrawSeriesView(device, Layer, center, layerWidth, layerHeight, seriesView);
		}

		protected abstract void DrawSeriesView(DrawingDevice device, ChartLayer chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView sv);

		/// <summary>
		/// Returns the gap as a fraction of 100. With several items the percentage is capped at
		/// (100 - itemCount) / (itemCount - 1), integer division, so 5 items cap it at 23.
		/// </summary>
		protected static float CalcGapFactor(int itemCount, SeriesStyleFunnelPyramid seriesStyle)
		{
			if (seriesStyle == null) return 0;
			if (itemCount <= 1) return seriesStyle.PointGapPct / 100;
			return Math.Min(seriesStyle.PointGapPct, (100 - itemCount) / (itemCount - 1)) / 100;
		}

		protected void CalcLabelExtent(MeasuringDevice device, ChartLayer layer, SeriesView seriesView)
		{
			float maxLabelWidth = 0;
			float maxLabelHeight = 0;
			var funnelPyramidStyle = seriesView != null ? seriesView.Style as SeriesStyleFunnelPyramid : null;
			if (funnelPyramidStyle != null)
			{
				int count = seriesView.Series.Count;
				for (int i = 0; i < count; i++)
				{
					Marker marker = seriesView.Point[i].Marker;
					if (marker != null && marker.Label != null)
					{
						Label label = marker.Label;
						int borderWidth = 0;
						if (label.BorderLine != null && label.BorderLine.Style != LineStyle.None)
							borderWidth = (int) label.BorderLine.Weight;

						TextStyle ts = new TextStyle();
						ts.Font = label.Font.Font;
						Text text = new Text(ts, PointF.Empty, layer.GetLabelText(seriesView, i, label.Format));
						var measureResult = device.MeasureText(text);
						maxLabelWidth = Math.Max(maxLabelWidth, measureResult.Bounds.Width + borderWidth * 2);
						maxLabelHeight = Math.Max(maxLabelHeight, measureResult.Bounds.Height + borderWidth);
					}
				}
			}
			_staticExtent = new SizeF(maxLabelWidth, maxLabelHeight);
		}

		/// <summary>
		/// Returns only positive, non-empty values, each raised to MinPointHeight percent of the
		/// series total, and dataSum is the sum after raising. Example: values 90 and 10 with total
		/// 100 and MinPointHeight 20 give 90 and 20, and dataSum 110. List indexes skip dropped
		/// points.
		/// </summary>
		protected IList<double> PrepareData(SeriesView sv, out double dataSum)
		{
			int count = sv.Series.Count;
			double sum = sv.Series.CalcAggValue(AggregateFunc.PosSum);
			List<double> filteredData = new List<double>();
			SeriesStyleFunnelPyramid style = sv.Style as SeriesStyleFunnelPyramid;
			double minPointValue = 0;
			if (style != null)
				minPointValue = sum * style.MinPointHeight / 100;
			dataSum = 0;
			for (int i = 0; i < count; i++)
			{
				double val = sv.Series[i];
				if (sv.Series.IsEmpty(i) || val <= 0) continue;
				val = Math.Max(minPointValue, val);
				filteredData.Add(val);
				dataSum += val;
			}
			return filteredData;
		}

		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Bar);
		}

		/// <summary>
		/// Stops at the first visible series view, so Prepare and Draw see at most one series.
		/// </summary>
		public override IEnumerable GetFilteredSeriesColl()
		{
			ArrayList arr = new ArrayList();
			foreach (SeriesView sv in Layer.SeriesViews)
				if (sv.Visible)
				{
					arr.Add(sv);
					break;
				}
			return arr;
		}

		public override int SeriesIndex(SeriesIndexes idx)
		{
			int res = -1;
			switch (idx)
			{
				case SeriesIndexes.Count:
					res = 1;
					break;
				case SeriesIndexes.Value:
					res = 0;
					break;
			}
			return res;
		}
	}
}
