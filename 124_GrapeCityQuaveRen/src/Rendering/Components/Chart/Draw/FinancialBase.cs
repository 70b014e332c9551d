/*
 * Provides the common drawing loop for financial (price) chart renderers. Only the first visible
 * series view is used. Its series set must hold at least as many series as SeriesIndex(Count)
 * returns, and indexes 0..Count-1 are reported as the value series. Subclasses get
 * beforeDrawSeriesView once, then one drawSeriesPoint at each category center for every non-empty
 * point in the visible range, then afterDrawSeriesView. The collected marker points are then
 * handed to Layer.MarkerData.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    using System;
    using System.Collections;
    using System.Drawing;
    using Graphics;
    using Items;

    internal abstract class FinancialBase : CategoryBasedRenderer
    {
        protected abstract void beforeDrawSeriesView(DrawingDevice device, SeriesView seriesView);

        protected abstract void afterDrawSeriesView(DrawingDevice device, SeriesView seriesView);

        protected abstract void drawSeriesPoint(DrawingDevice device, float x, int dataSetItem, out PointF markerPoint);

        public override IEnumerable GetFilteredSeriesColl()
        {
            // At most one series view is returned, because the loop stops at the first visible
            // one.
            ArrayList ret = new ArrayList();
            foreach (SeriesView sv in Layer.SeriesViews)
            {
                if (sv.Visible)
                {
                    ret.Add(sv);
                    break;
                }
            }

            return ret;
        }

        protected override void drawLayer(DrawingDevice device, ChartLayer chartLayer)
        {
            SeriesView sv = null;
            foreach (SeriesView seriesView in GetFilteredSeriesColl())
            {
                sv = seriesView;
                break;
            }

            if (sv == null)
            {
                return;
            }

            // Too few series throws instead of drawing a partial chart, and the message states the
            // required count.
            if (sv.SeriesSet.Count < SeriesIndex(SeriesIndexes.Count))
            {
                throw new InvalidOperationException(
                    string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        "You should specify at least {0} series in the series view for this chart type",
                        SeriesIndex(SeriesIndexes.Count)));
            }

            int count = sv.Series.Count;
            // Indexed by position in the visible range, not by data index; empty points leave
            // their entry at (0,0).
            PointF[] pointMarkers = new PointF[count];
            beforeDrawSeriesView(device, sv);

            // draw shapes
            SeriesDataProxy series = sv.Series;
            {
                // pos walks data indexes from firstDataItem while i counts the itemCount visible
                // items. For example, firstDataItem 5 and itemCount 3 visit points 5, 6 and 7 into
                // slots 0, 1 and 2.
                for (int pos = firstDataItem, i = 0; i < itemCount; i++, pos++)
                {
                    if (!series.IsEmpty(pos))
                    {
                        // Each point is drawn inside a RegisteredDrawHelper scope bound to its
                        // data index and the view's mouse handler.
                        using (new RegisteredDrawHelper(sv.ControlMouseHandler, device, pos))
                        {
                            Layer.AxisX.GetPointBounds(pos, out float left, out float right);
                            // The point is centered in its category; for example, bounds 10 and 30
                            // give x = 20.
                            drawSeriesPoint(device, (left + right) / 2, pos, out pointMarkers[i]);
                        }
                    }
                }

                afterDrawSeriesView(device, sv);

                Layer.MarkerData.PutPosition(0, pointMarkers);
                Layer.MarkerData.DrawMarkers(device, sv, 0, null);
            }
        }

        public override int[] SeriesIndexA(SeriesIndexes idx)
        {
            int count = SeriesIndex(SeriesIndexes.Count);

            // Value and YValue both map to every series index 0..count-1; for example, count 4
            // gives {0,1,2,3}.
            if ((idx == SeriesIndexes.Value) || (idx == SeriesIndexes.YValue))
            {
                int[] ret = new int[count];
                for (int i = 0; i < count; i++)
                {
                    ret[i] = i;
                }

                return ret;
            }

            return base.SeriesIndexA(idx);
        }
    }
}
