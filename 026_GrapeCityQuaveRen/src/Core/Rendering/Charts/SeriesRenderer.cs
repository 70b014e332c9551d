/*
 * Base for chart types that draw only the first visible series view, which must hold at least as
 * many series as this chart type requires. DrawSeries calls PrepareSeries, then
 * CalculateMarkerPoint for each non-empty point in the current range, then FinishSeries. Finally
 * it stores the collected marker positions and draws the markers. Subclasses supply those three
 * steps.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

	internal abstract class SeriesRenderer : IndexedSeriesChart
	{
		protected abstract void PrepareSeries(ProjectedDeviceBase device, SeriesView2 seriesView);

		protected abstract void FinishSeries(ProjectedDeviceBase device, SeriesView2 seriesView);

		protected abstract void CalculateMarkerPoint(
			ProjectedDeviceBase device, float x, int dataSetItem, out PointF markerPoint);

		public override IEnumerable GetFilteredSeriesColl()
		{
			// Only the first visible view is returned.
			var seriesList = new ArrayList();
			foreach (SeriesView2 current in Layer.SeriesViews)
			{
				if (!current.Visible)
				{
					continue;
				}

				seriesList.Add(current);
				break;
			}

			return seriesList;
		}

		protected override void DrawSeries(ProjectedDeviceBase device, ChartLayer2 chartLayer)
		{
			SeriesView2 seriesView = null;
			foreach (SeriesView2 current in GetFilteredSeriesColl())
			{
				seriesView = current;
				break;
			}

			if (seriesView == null)
			{
				return;
			}

			int count = seriesView.SeriesSet.Count;
			// An InvalidOperationException is thrown when the view holds fewer series than
			// SeriesIndex(SeriesIndexes.Count) requires.
			int required = SeriesIndex(SeriesIndexes.Count);
			if (count < required)
			{
				throw new InvalidOperationException(string.Format(
					System.Globalization.CultureInfo.CurrentCulture,
					"You should specify at least {0} series in the series view for this chart type",
					SeriesIndex(SeriesIndexes.Count)));
			}

			var positions = new PointF[seriesView.Series.Count];
			PrepareSeries(device, seriesView);
			SeriesDataAdapter series = seriesView.Series;
			int from = this.startPoint;
			int itemCount = this.pointCount;
			// Points are visited from startPoint onward; empty ones get no marker point.
			for (int i = 0; i < itemCount; i++)
			{
				if (!series.IsEmpty(from))
				{
					// The drawing scope ties whatever is drawn here to this point's mouse handler
					// and index.
					using (new DrawingScope(seriesView.ControlMouseHandler, device, from))
					{
						Layer.AxisX.GetPointBounds(from, out float left, out float right);
						// The marker x is the middle of the point's axis slot, so bounds 10 and 30
						// give 20. positions is indexed from the first visited point, not by data
						// index.
						CalculateMarkerPoint(device, (left + right) / 2f, from, out positions[i]);
					}
				}

				from++;
			}

			FinishSeries(device, seriesView);
			// Positions are stored under marker set 0 before the markers are drawn.
			Layer.MarkerData.PutPosition(0, positions);
			Layer.MarkerData.DrawMarkers(device, seriesView, 0, null);
		}

		public override int[] SeriesIndexA(SeriesIndexes idx)
		{
			int count = SeriesIndex(SeriesIndexes.Count);
			switch (idx)
			{
				// First and All both return every index from 0 up to the required series count
				// minus one; other requests go to the base.
				case SeriesIndexes.First:
				case SeriesIndexes.All:
				{
					var numArray = new int[count];
					for (int i = 0; i < count; i++)
					{
						numArray[i] = i;
					}

					return numArray;
				}
			}

			return base.SeriesIndexA(idx);
		}
	}
}
