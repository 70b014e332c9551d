/*
 * Draws a financial chart layer from only the first visible series view. It checks that the view
 * holds enough series, then draws each non-empty point in the X axis range at the middle of its
 * slot, between the BeforeDrawSeriesView and AfterDrawSeriesView calls, with the drawing of each
 * point left to subclasses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	/// <summary>
	/// Base renderer class for Financial chart types
	/// </summary>
	internal abstract class FinancialBase : CategoryBasedRenderer
	{
		protected FinancialBase(ChartLayer layer) : base(layer)
		{
		}

		protected abstract void BeforeDrawSeriesView(Device device, SeriesView seriesView);

		protected abstract void AfterDrawSeriesView(Device device, SeriesView seriesView);

		protected abstract void DrawSeriesPoint(Device device, float x, int dataSetItem, out PointF markerPoint);

		/// <summary>
		/// Yields at most one view, because the loop stops at the first visible one.
		/// </summary>
		public override IEnumerable GetFilteredSeriesColl()
		{
			var list = new ArrayList();
			foreach (SeriesView view in Layer.SeriesViews)
			{
				if (view.Visible)
				{
					list.Add(view);
					break;
				}
			}
			return list;
		}

		protected sealed override void DrawLayer(Device device, ref LayerDrawContext layerDrawContext)
		{
			SeriesView seriesView = null;
			foreach (SeriesView item in GetFilteredSeriesColl())
			{
				seriesView = item;
				break;
			}
			if (seriesView == null)
			{
				return;
			}
			var markerPoints = new PointF[seriesView.Series.Count];
			// The view needs at least as many series as SeriesIndex(SeriesIndexes.Count) gives, or
			// an exception stops drawing before any point.
			if (seriesView.SeriesSet.Count < SeriesIndex(SeriesIndexes.Count))
			{
				throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "You should specify at least {0} series in the series view for this chart type", SeriesIndex(SeriesIndexes.Count)));
			}
			BeforeDrawSeriesView(device, seriesView);

			var series = seriesView.Series;
			int pointStart, end;
			Layer.AxisX.GetPointsRange(out pointStart, out end);
			// end acts as a point count while pointStart walks axis indices: start 5 and end 3
			// visit points 5, 6 and 7, with i indexing markerPoints from 0.
			for (var i = 0; i < end; i++, pointStart++)
			{
				if (series.IsEmpty(pointStart))
				{
					continue;
				}
				using (new CoreUtil.RegisteredDrawHelper(seriesView.ControlMouseHandler, device, pointStart))
				{
					float start, finish;
					Layer.AxisX.GetPointBounds(pointStart, out start, out finish);
					// x is the midpoint of the point's slot on the X axis.
					DrawSeriesPoint(device, (start + finish) / 2, pointStart, out markerPoints[i]);
				}
			}

			AfterDrawSeriesView(device, seriesView);
		}

		/// <summary>
		/// For Value and YValue every series slot is used in order, so a count of 4 gives 0, 1, 2,
		/// 3; other kinds come from the base renderer.
		/// </summary>
		public override int[] SeriesIndexA(SeriesIndexes idx)
		{
			var count = SeriesIndex(SeriesIndexes.Count);
			if (idx == SeriesIndexes.Value || idx == SeriesIndexes.YValue)
			{
				var list = new int[count];
				for (var i = 0; i < count; i++)
				{
					list[i] = i;
				}
				return list;
			}
			return base.SeriesIndexA(idx);
		}
	}
}
