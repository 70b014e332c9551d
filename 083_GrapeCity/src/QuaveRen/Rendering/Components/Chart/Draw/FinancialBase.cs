/*
 * Shared drawing loop for financial charts that take several series per view, where only the first
 * visible series view is drawn. drawLayer checks that this view has as many series as the
 * subclass's SeriesIndex(Count) requires. It calls beforeDrawSeriesView, then drawSeriesPoint for
 * each non-empty category in the visible range at the X center of that category, then
 * afterDrawSeriesView. Finally it stores the collected marker positions in the layer's marker data
 * and draws the markers. Subclasses keep per-view state between the before and after calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    abstract class FinancialBase : CategoryBasedRenderer
    {
        public override IEnumerable GetFilteredSeriesColl()
        {
            ArrayList al = new ArrayList();
            // The loop stops at the first visible view, so the result holds zero or one view.
            foreach (SeriesView seriesView in Layer.SeriesViews)
            {
                if (seriesView.Visible)
                {
                    al.Add(seriesView);
                    // only the first visible series should be drawed
                    break;
                }
            }

            return al;
        }

        protected abstract void beforeDrawSeriesView(DrawingDevice device, SeriesView seriesView);

        protected abstract void afterDrawSeriesView(DrawingDevice device, SeriesView seriesView);

        protected abstract void drawSeriesPoint(DrawingDevice device, float x, int dataSetItem, out PointF markerPoint);

        protected override void drawLayer(DrawingDevice device, ChartLayer chartLayer)
        {
            SeriesView seriesView = null;
            foreach (SeriesView sv in GetFilteredSeriesColl())
            {
                seriesView = sv;
                break;
            }
            if (seriesView == null)
                return;

            // Throws when the view has too few series; for example, Candle requires 4.
            if (seriesView.SeriesSet.Count < SeriesIndex(SeriesIndexes.Count))
                throw new InvalidOperationException(
                    string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        "You should specify at least {0} series in the series view for this chart type",
                        SeriesIndex(SeriesIndexes.Count)));

            // One slot per point of the series; the slot index counts from firstDataItem, starting
            // at 0.
            PointF[] markerPositions = new PointF[seriesView.Series.Count];

            beforeDrawSeriesView(device, seriesView);

            SeriesDataProxy data = seriesView.Series;

            // firstDataItem and itemCount come from the base class; markPos still advances past
            // empty points, so their slots keep the default PointF.
            for (int i = firstDataItem, markPos = 0; markPos < itemCount; i++, markPos++)
            {
                if (data.IsEmpty(i))
                {
                    continue;
                }
                using (new CoreUtil.RegisteredDrawHelper(seriesView.ControlMouseHandler, device, i))
                {
                    float x, next;
                    Layer.AxisX.GetPointBounds(i, out x, out next);
                    // Each point is drawn at the horizontal center of its category bounds.
                    drawSeriesPoint(device, (x + next) / 2, i, out markerPositions[markPos]);
                }

            }

            afterDrawSeriesView(device, seriesView);

            // The positions are stored under slot 0, because only one view is drawn.
            Layer.MarkerData.PutPosition(0, markerPositions);
            Layer.MarkerData.DrawMarkers(device, seriesView, 0, null);
        }

        public override int[] SeriesIndexA(SeriesIndexes idx)
        {
            // Value and YValue map to every series index from 0 to n-1; for example, Candle's n of
            // 4 gives {0, 1, 2, 3}.
            int n = SeriesIndex(SeriesIndexes.Count);
            if (idx == SeriesIndexes.Value || idx == SeriesIndexes.YValue)
            {
                int[] arr = new int[n];
                for (int i = 0; i < n; i++)
                    arr[i] = i;
                return arr;
            }
            else
            {
                return base.SeriesIndexA(idx);
            }
        }
    }
}
