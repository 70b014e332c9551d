/*
 * Shared drawing loop for line-like series that each sit on their own plane along the chart depth.
 * DrawSeries calls LayoutBars to divide the layer depth among the visible views by their
 * GetBarWidth. Then, for each visible view, it advances the plane with ShiftPlane, splits the
 * points into runs separated by nulls, and passes each run to the DrawFill and DrawLine hooks.
 * Finally RestorePlane puts back the origin LayoutBars saved. The plane fields are shared state,
 * so LayoutBars must run before any ShiftPlane or RestorePlane.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    internal abstract class ClusteredSeriesBase : IndexedSeriesChart
    {
        /// <summary>
        /// Device plane origin captured by LayoutBars and put back by RestorePlane.
        /// </summary>
        private GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d savedPlaneOrigin;
        /// <summary>
        /// Starts half the layer depth in front of the saved origin and advances once per visible
        /// view.
        /// </summary>
        private GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d currentPlaneOrigin;
        /// <summary>
        /// Factor applied to each view's GetBarWidth; 1 whenever the summed widths fit into the
        /// depth.
        /// </summary>
        private float barWidth;
        /// <summary>
        /// Gap between view planes; 0 when the summed widths exceed the depth.
        /// </summary>
        private float barSpacing;
        private bool drawBackToFront;

        protected float BarWidth
        {
            get { return barWidth; }
        }

        /// <summary>
        /// NaN by default; BarChartBase.getHoleValue turns it into the baseline value each run's
        /// fill path starts and ends at.
        /// </summary>
        private double holeValue = double.NaN;
        public double HoleValue
        {
            get { return holeValue; }
            set { holeValue = value; }
        }

        protected bool DrawBackToFront
        {
            get { return drawBackToFront; }
            set { drawBackToFront = value; }
        }

        public ClusteredSeriesBase()
        {
        }

        /// <summary>
        /// When true, views are visited last to first and seriesNo counts down from
        /// visibleSeriesCount - 1, so numbering still matches plane order.
        /// </summary>
        public ClusteredSeriesBase(bool drawBackToFront)
        {
            this.drawBackToFront = drawBackToFront;
        }

        protected sealed override void DrawSeries(ProjectedDeviceBase device, ChartLayer2 chartLayer)
        {
            var visSeriesList = chartLayer.SeriesViews;
            var numOfVisViews = visSeriesList.Count;
            {
                LayoutBars(device, chartLayer);
                SetPointRange(visibleSeriesCount, pointCount);
                var axisX = chartLayer.AxisX;
                {
                    var axisY = chartLayer.AxisY;
                    {
                        int seriesNo = drawBackToFront ? visibleSeriesCount - 1 : 0;
                        double actualHoleValue = BarChartBase.getHoleValue(HoleValue, axisX, axisY);
                        for (int seriesViewIdx = 0; seriesViewIdx < numOfVisViews; seriesViewIdx++)
                        {
                            SeriesView2 sv = chartLayer.SeriesViews[drawBackToFront ? numOfVisViews - seriesViewIdx - 1 : seriesViewIdx];
                            if (!sv.Visible)
                                continue;
                            ShiftPlane(device, chartLayer, sv, seriesNo);

                            SeriesDataAdapter series = sv.Series;
                            List<PointF> fillPath = new List<PointF>(series.Count);
                            List<PointF> linePath = new List<PointF>(series.Count + 2);
                            PointF previousPoint = PointF.Empty;
                            bool isFirstPoint = true;
                            // When the X axis runs in the Y direction, category and value
                            // coordinates swap in every point built below.
                            bool isResizeAxisX = Layer.AxisX.AxisDirection == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.AxisDirection.Y;
                            using (new DrawingScope(sv.ControlMouseHandler, device, new DrawParameters(-1, axisX)))
                            {
                                // Each entry holds the category center (midpoint of the X bounds)
                                // and the value, or null. Null entries are kept only when there is
                                // a single view, so with several views nulls are dropped and do
                                // not split runs.
                                List<Tuple<float, double?>> pointSet = new List<Tuple<float, double?>>(pointCount);
                                for (int i = 0; i < pointCount; i++)
                                {
                                    int j = this.startPoint + i;
                                    Layer.AxisX.GetPointBounds(j, out float x1, out float x2);
                                    if (!series.IsNull(j) || numOfVisViews == 1)
                                        pointSet.Add(new Tuple<float, double?>((x1 + x2) / 2, series.IsNull(j) ? null : (double?)series[j]));
                                }

                                // With several views the entries are ordered by category position
                                // before runs are built.
                                if (numOfVisViews > 1)
                                {
                                    pointSet = pointSet.OrderBy(p => p.Item1).ToList();
                                }
                                double? lastValue = 0;
                                // The loop goes one step past the last entry so the final open run
                                // is flushed at j == Count.
                                for (int j = 0; j <= pointSet.Count; j++)
                                {
                                    // A run ends at a null value or at the end, e.g. values 3,
                                    // null, 5 produce two runs, [3] and [5].
                                    if (!isFirstPoint && j == pointSet.Count || j < pointSet.Count && pointSet[j].Item2 == null)
                                    {
                                        // Closes linePath down to the hole value under the run's
                                        // last point, unless that point already has the hole
                                        // value.
                                        if (actualHoleValue != lastValue)
                                        {
                                            if (!isResizeAxisX)
                                                linePath.Add(new PointF(previousPoint.X, axisY.ToWorldFromValue(actualHoleValue)));
                                            else
                                                linePath.Add(new PointF(axisY.ToWorldFromValue(actualHoleValue), previousPoint.Y));
                                        }

                                        // A failing draw is logged as a trace warning and the loop
                                        // carries on with the next run and view.
                                        try
                                        {
                                            DrawFill(device, linePath, sv);
                                            DrawLine(device, fillPath, sv);
                                        }
                                        catch (Exception e)
                                        {
                                            System.Diagnostics.Trace.TraceWarning(e.Message);
                                        }

                                        isFirstPoint = true;
                                        linePath.Clear();
                                        fillPath.Clear();
                                    }
                                    if (j == pointSet.Count)
                                        break;
                                    var nullableValue = pointSet[j].Item2;
                                    if (nullableValue != null)
                                    {
                                        float xValue = pointSet[j].Item1;
                                        lastValue = nullableValue;
                                        if (!isResizeAxisX)
                                            previousPoint = new PointF(xValue, Layer.AxisY.ToWorldFromValue((double)nullableValue));
                                        else
                                            previousPoint = new PointF(Layer.AxisY.ToWorldFromValue((double)nullableValue), xValue);
                                        // Opens linePath at the hole value under the first point,
                                        // so DrawFill gets baseline, points, baseline while
                                        // DrawLine gets only the data points in fillPath.
                                        if (isFirstPoint)
                                        {
                                            if (actualHoleValue != nullableValue)
                                                linePath.Add(isResizeAxisX ? new PointF(axisY.ToWorldFromValue(actualHoleValue), previousPoint.Y) : new PointF(previousPoint.X, axisY.ToWorldFromValue(actualHoleValue)));
                                            isFirstPoint = false;
                                        }
                                        PlaceMarker(seriesNo, j, previousPoint);
                                        linePath.Add(previousPoint);
                                        fillPath.Add(previousPoint);
                                    }
                                }
                            }
                            // Markers placed during the loop are drawn once per view, after all
                            // its runs.
                            DrawMarkers(device, chartLayer, sv, seriesNo);
                            seriesNo += drawBackToFront ? -1 : 1;
                        }
                    }
                }
            }
            RestorePlane(device, chartLayer);
        }

        /// <summary>
        /// Splits the layer depth (depth * depthScale) among visible views. If the summed widths
        /// exceed it, widths shrink and spacing is 0. Otherwise widths stay and the leftover is
        /// split into visibleCount + 1 gaps. Example: depth 100, widths 20 and 20 give dif 60,
        /// barSpacing 20, barWidth 1; depth 30 gives barWidth 0.75, spacing 0.
        /// </summary>
        protected void LayoutBars(ProjectedDeviceBase device, ChartLayer2 chartLayer)
        {
            savedPlaneOrigin = device.PlaneOrigin;

            float sum = 0;
            int visibleCount = 0;
            foreach (SeriesView2 item in chartLayer.SeriesViews)
            {
                if (!item.Visible)
                    continue;
                sum += GetBarWidth(item);
                visibleCount++;
            }

            float dif = chartLayer.depthScale * chartLayer.depth - sum;
            if (dif < 0)
            {
                barWidth = chartLayer.depthScale * chartLayer.depth / sum;
                barSpacing = 0;
            }
            else
            {
                barWidth = 1;
                barSpacing = dif / (visibleCount + 1);
            }

            currentPlaneOrigin = savedPlaneOrigin;
            // The origin starts half the depth in front of the saved one. With the depth 100
            // example it goes to -50, then ShiftPlane moves it to -10 and 30.
            currentPlaneOrigin.Z -= chartLayer.depthScale * chartLayer.depth / 2;

            device.SetPlane(currentPlaneOrigin, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d.OrtX, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d.OrtY);
        }

        protected void RestorePlane(ProjectedDeviceBase device, ChartLayer2 chartLayer)
        {
            device.SetPlane(savedPlaneOrigin, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d.OrtX, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d.OrtY);
        }

        protected void ShiftPlane(ProjectedDeviceBase device, ChartLayer2 chartLayer, SeriesView2 sv, int seriesNo)
        {
            // Each step is one gap plus this view's scaled width.
            currentPlaneOrigin.Z += barSpacing + barWidth * GetBarWidth(sv);

            device.SetPlane(currentPlaneOrigin, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d.OrtX, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d.OrtY);
        }

        protected void DrawMarkers(ProjectedDeviceBase device, ChartLayer2 chartLayer, SeriesView2 sv, int seriesNo)
        {
            this.Layer.MarkerData.DrawMarkers(device, sv, seriesNo, null);
        }

        /// <summary>
        /// The default 0 gives a view no width of its own, so only the gaps separate the planes.
        /// </summary>
        protected virtual float GetBarWidth(SeriesView2 sv)
        {
            return 0;
        }
        
        /// <summary>
        /// Called once per run with only the run's data points.
        /// </summary>
        protected virtual void DrawLine(ProjectedDeviceBase device, List<PointF> linePath, SeriesView2 sv)
        {
            
        }
        
        /// <summary>
        /// Called once per run with the data points framed by hole-value points.
        /// </summary>
        protected virtual void DrawFill(ProjectedDeviceBase device, List<PointF> fillPath, SeriesView2 sv)
        {
        }        
    }
}
