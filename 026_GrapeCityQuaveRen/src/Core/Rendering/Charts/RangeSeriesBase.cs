/*
 * Draws X-Y range series. Each visible view pairs its first series as X values with its second as
 * Y values, and the points form polylines broken wherever either value is null. Draw caches the
 * layer axes in currentAxisX and currentAxisY for DrawSeriesView and clears them afterwards, so
 * DrawSeriesView depends on being called from Draw. CreateLineShape and DrawLineShape are the
 * hooks subclasses override. Markers are placed per point and drawn once after all views.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

    internal class RangeSeriesBase : ChartSeriesBase2
    {
        protected ChartAxis2 currentAxisX;
        protected ChartAxis2 currentAxisY;
        /// <summary>
        /// Visible views and the longest visible series are counted before SetPointRange. seriesNo
        /// counts only visible views, so hidden views leave no gaps in numbering.
        /// </summary>
        public override void Draw(ProjectedDeviceBase device)
        {
            var axisX = Layer.AxisX;
            this.currentAxisX = axisX;
            {
                var axisY = Layer.AxisY;
                this.currentAxisY = axisY;
                {
                    int count = 0;
                    int maxSeriesCount = 0;
                    foreach (SeriesView2 seriesView in Layer.SeriesViews)
                    {
                        if (seriesView.Visible)
                        {
                            maxSeriesCount = Math.Max(maxSeriesCount, seriesView.Series.Count);
                            count++;
                        }
                    }

                    SetPointRange(count, maxSeriesCount);
                    int startIndex = 0;
                    foreach (SeriesView2 seriesView in Layer.SeriesViews)
                    {
                        if (seriesView.Visible)
                            DrawSeriesView(device, seriesView, startIndex++);
                    }
                    DrawMarkers(device, Layer);
                }
            }
            currentAxisX = null;
            currentAxisY = null;
        }

        /// <summary>
        /// The point count comes from seriesView.Series, while the values come from SeriesSet[0]
        /// and SeriesSet[1].
        /// </summary>
        protected void DrawSeriesView(ProjectedDeviceBase device, SeriesView2 seriesView, int seriesNo)
        {
            int count = seriesView.Series.Count;
            if (count <= 0)
                return;
            // A set with fewer than two series throws, but only when the view has points.
            if (seriesView.SeriesSet.Count < 2)
                throw new InvalidOperationException("You should specify at least two series in the series view for this chart type");
            SeriesDataAdapter xSeries = seriesView.SeriesSet[0];
            SeriesDataAdapter ySeries = seriesView.SeriesSet[1];

            List<PointF> points = new List<PointF>();
            // One shape object serves every run of the view, and each DrawLineShape call replaces
            // its points.
            var shape = CreateLineShape(seriesView.Style);
            for (int i = 0; i < count; i++)
            {
                // A null in either series ends the current run, e.g. X values 1, 2, null, 4, 5
                // draw two polylines, 1-2 and 4-5.
                if (xSeries.IsNull(i) || ySeries.IsNull(i))
                {
                    if (points.Count > 0)
                    {
                        using (new DrawingScope(seriesView.ControlMouseHandler, device))
                        {
                            DrawLineShape(device, shape, points.ToArray());
                        }
                    }
                    points.Clear();
                    continue;
                }
                var pt = new PointF(
                    currentAxisX.ToWorldFromValue(xSeries[i]),
                    currentAxisY.ToWorldFromValue(ySeries[i]));

                PlaceMarker(seriesNo, i, pt);
                points.Add(pt);
            }
            // Flushes the run still open after the last index.
            if (points.Count > 0)
            {
                using (new DrawingScope(seriesView.ControlMouseHandler, device))
                {
                    DrawLineShape(device, shape, points.ToArray());
                }
            }
        }

        /// <summary>
        /// The default is a PolygonShape2 carrying a ShapeSeriesStyle's Line. Other styles don't
        /// set LineStyle, and DrawLineShape then skips shapes whose LineStyle is null.
        /// </summary>
        protected virtual ChartShape CreateLineShape(SeriesStyle2 style)
        {
            var lineStyle = style as ShapeSeriesStyle;

            var shape = new PolygonShape2();
            if (lineStyle != null)
                shape.LineStyle = lineStyle.Line;
            return shape;
        }

        protected virtual void DrawLineShape(ProjectedDeviceBase device, ChartShape lineShape, PointF[] points)
        {
            var j = lineShape as PolygonShape2;
            if (j != null && points.Length > 1 && j.LineStyle != null)
            {
                j.Points = points;
                device.Draw(j);
            }
        }

        /// <summary>
        /// Value and YValue map to the second series, XValue to the first, Count is 2, and anything
        /// else is -1.
        /// </summary>
        public override int SeriesIndex(GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes idx)
        {
            switch (idx)
            {
                case GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.Value:
                    return 1;
                case GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.Count:
                    return 2;
                case GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.YValue:
                    return 1;
                case GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.XValue:
                    return 0;
            }
            return -1;
        }

        public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
        {
            var li = new ChartLegendItem(StdLegendMarkers.Line, seriesView, seriesView.LegendText);
            return new LegendItem4[] { li };
        }

        public override bool IsAxisRanged
        {
            get { return false; }
        }
    }
}
