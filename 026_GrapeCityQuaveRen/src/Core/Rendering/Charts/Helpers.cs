/*
 * Draws a chart onto a canvas and, when a layout area is supplied, builds clickable and tooltip
 * regions for its data points. RenderChart sets up a 3D scene renderer that maps a rectangle-sized
 * input space to the canvas. It lays the chart out once and draws it under a lock on the chart,
 * collecting drawn shapes. FillInteractivityMap then walks those shapes from last drawn to first.
 * Shapes tied to an item index map straight to one data point, while series-wide shapes are merged
 * per series and then cut into per-category slices along the axis.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
#pragma warning disable CS1591

    internal static class ChartRenderingHelper
    {
        internal static void RenderChart(ChartHost chartBuilder, ITextMetricsProvider metricsProvider, IDrawingCanvas canvas, ILayoutArea area, RectangleF rectangle)
        {
            // The caller's smoothing mode is saved so the finally block restores it even if layout
            // or drawing throws.
            var smoothingMode = canvas.SmoothingMode;
            try
            {
                canvas.SmoothingMode = SmoothingModeEx.HighQuality;

                // Interactivity depends only on a non-null area. The shape collector is attached
                // only in that case, and without it FillInteractivityMap returns at once.
                var interactivityEnabled = area != null;

                // Input uses the truncated rectangle size with depth 100, while output is rounded
                // up by Rectangle.Ceiling. For example, a width of 100.6 gives an input width of
                // 100 and an output width of 101.
                var graphics = new Scene3dRenderer(new CanvasPrimitiveRenderer(canvas, metricsProvider))
                               {
                                   InputRegion = new Size3D((int)rectangle.Width, (int)rectangle.Height, 100),
                                   OutputRegion = System.Drawing.Rectangle.Ceiling(rectangle),
                                   Projection = ProjectionType.Identical
                               };
                if (interactivityEnabled)
                {
                    graphics.AreaCollector = new ShapeCollection();
                }

                // The origin is at (0, height) with Y negated, so the chart's upward Y axis maps
                // onto the canvas's downward Y axis.
                graphics.SetPlane(new Vector3d(0.0f, rectangle.Height, 0.0f), Vector3d.OrtX, -Vector3d.OrtY);
                // Layout, bounds and drawing run under a lock on the chart object, so concurrent
                // renders of the same chart do not interleave these steps.
                lock (chartBuilder.Chart)
                {
                    // Layout happens only while BoundRect is empty. Once SetBoundRect stores
                    // bounds, later renders reuse them and skip Prepare.
                    if (chartBuilder.BoundRect.IsEmpty)
                    {
                        // A separate ChartPlane, given the renderer's regions, projection and
                        // plane, is what Prepare measures against.
                        var pre = new ChartPlane(metricsProvider, chartBuilder.Chart)
                                  {
                                      InputRegion = graphics.InputRegion,
                                      OutputRegion = graphics.OutputRegion,
                                      Projection = graphics.Projection
                                  };
                        pre.SetPlane(new Vector3d(0.0f, rectangle.Height, 0.0f), Vector3d.OrtX, -Vector3d.OrtY);
                        chartBuilder.Prepare(pre);
                        chartBuilder.SetBoundRect(pre, new RectangleF(0, 0, rectangle.Width, rectangle.Height));
                    }

                    chartBuilder.Draw(graphics, null);

                    if (interactivityEnabled)
                    {
                        // If the area is not an InteractiveLayoutArea, the cast yields null and
                        // nothing is filled.
                        FillInteractivityMap(chartBuilder.Chart, graphics.AreaCollector, area as InteractiveLayoutArea);
                    }
                }
            }
            finally
            {
                canvas.SmoothingMode = smoothingMode;
            }
        }

        private static void FillInteractivityMap(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart chart, ShapeCollection imageMap, InteractiveLayoutArea area)
        {
            if (imageMap == null)
                return;

            if (area == null)
                return;

            if (chart.DataPointCollection == null)
            {
                Trace.TraceWarning("Chart.FillInteractivityMap: DataPoint collection is undefined or an empty");
                return;
            }

            if (chart.DataPointCollection.Count == 0)
            {
                Trace.TraceWarning("Chart.FillInteractivityMap: DataPoint collection is undefined or an empty");
                return;
            }

            var interactivityMap = area.InteractivityAreas;
            // Returns when the map is null or already holds entries, so areas are only ever added
            // to an empty map.
            if (interactivityMap == null || interactivityMap.Any())
                return;

            var processedRegions = new List<QuaveRen.Rendering.Components.InteractiveArea>();
            ChartShapeRegion region = null;
            // The random suffix keeps tooltip identifiers unique for each call.
            var groupName = $"{chart.Name}_{Guid.NewGuid():N}";

            //data shapeAreas are backmost in the plot area and elements such as bulbs, pyramids, etc are drawn on top.
            //That's why we should start processing from the end of the collection.
            var totalShapes = imageMap.Shapes.Count;
            // Pre-decrementing from Count visits indexes Count-1 down to 0.
            while ((--totalShapes) >= 0)
            {
                var shapeArea = imageMap.Shapes[totalShapes];

                if (shapeArea.Region == null || shapeArea.DrawParams == null)
                    continue;

                var chartArea = shapeArea.Handler as SeriesView2;
                if (chartArea == null)
                    continue;

                var seriesIndex = chartArea.DataSeriesIndex;

                // A shape with no item index but with an inverse transform and an axis covers a
                // whole series. Consecutive such shapes of the same series are unioned into one
                // pending region.
                if ((shapeArea.DrawParams.ItemIndex < 0) && (shapeArea.InvertedTransform != null) && shapeArea.DrawParams.CoordReverser != null)
                {
                    //building the map by building union of all shape regions belonging to the same series
                    if (region != null)
                    {
                        if (region.SeriesIndex == seriesIndex)
                        {
                            var matrix = region.InvertedMatrix;
                            // A mismatched matrix or axis is only traced. The union still uses the
                            // matrix and axis of the first shape in the run.
                            if (matrix != shapeArea.InvertedTransform || shapeArea.DrawParams.CoordReverser != region.Axis)
                            {
                                Trace.TraceWarning("Chart.FillInteractivityMap: different matrices or axes for regions");
                            }

                            region.Region.Union(shapeArea.Region);
                        }
                        else
                        {
                            //if series is different - store existing region and create new one
                            FillInteractivityMap(chart, region, area, interactivityMap, processedRegions);
                            // After the previous series is flushed, clearing region lets the code
                            // below start a new one from the current shape.
                            region = null;
                        }
                    }

                    if (region == null)
                    {
                        region = new ChartShapeRegion(shapeArea, seriesIndex);
                    }
                }
                else if (shapeArea.DrawParams.ItemIndex >= 0)
                {
                    //known item index - simplest case, we know the data point, we can build tooltip and we can see what was returned for this index.
                    var dataPointIndex = shapeArea.DrawParams.ItemIndex;

                    var dataPoint = chart.DataPointCollection[seriesIndex, dataPointIndex];
                    if (region != null)
                    {
                        // A pending series region is flushed before the item-indexed area. Passing
                        // null here keeps its slices out of processedRegions.
                        FillInteractivityMap(chart, region, area, interactivityMap, null);
                        region = null;
                    }

                    var id = GetDataPointIndex(chart, seriesIndex, dataPointIndex);
                    var id2 = id.ToString(CultureInfo.InvariantCulture);
                    Tooltip tooltip = null;

                    if (!string.IsNullOrEmpty(dataPoint.ToolTip))
                    {
                        var members = chart.PlainCategoryMembers;
                        // The tooltip group label comes from PlainCategoryMembers indexed by the
                        // data point index, and only when that array is non-empty.
                        var csLeft = (members.Length != 0 && members[dataPointIndex] != null ? GetFirstChartMemberToSelectGroup(members[dataPointIndex], chart) : null);
                        tooltip = new Tooltip($"{groupName}-{dataPointIndex}-{seriesIndex}", csLeft, dataPoint.ToolTip);
                    }

                    // The region is cloned so the interactive area does not share the collector's
                    // region object.
                    var interactiveArea = new QuaveRen.Rendering.Components.InteractiveArea(id2, shapeArea.Region.Clone(), dataPoint.Action, tooltip);
                    if (HasInteraction(dataPoint) || !string.IsNullOrEmpty(dataPoint.ToolTip))
                        interactivityMap.Add(interactiveArea);
                    // Every item area is recorded, even one with no action or tooltip, in
                    // front-to-back drawing order.
                    processedRegions.Add(interactiveArea);
                }
            }

            // Flushes the last series region, which no later shape has closed.
            if (region != null)
            {
                FillInteractivityMap(chart, region, area, interactivityMap, processedRegions);
            }

            //in case no actions or tooltips defined - no interactivity map is available, early exit to save time.
            if (interactivityMap.Count == 0)
                return;


            // Each non-interactive area is cut out of interactive areas later in the list, which
            // were drawn beneath it. Clicks on a shape in front then do not reach a data point
            // hidden behind it.
            for (var i = 0; i < processedRegions.Count; i++)
            {
                var cur = processedRegions[i];
                if (interactivityMap.Contains(cur))
                    continue;

                foreach (var prev in processedRegions.Skip(i + 1).Where(x => interactivityMap.Contains(x)))
                {
                    if (prev.Region != null && cur.Region != null)
                        prev.Region.Exclude(cur.Region);
                }
            }
        }

        /// <summary>
        /// Cuts a merged series region into one interactive area per category that overlaps it.
        /// </summary>
        private static void FillInteractivityMap(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart chart, ChartShapeRegion region, ILayoutArea area, IList<QuaveRen.Rendering.Components.InteractiveArea> interactivityMap, IList<QuaveRen.Rendering.Components.InteractiveArea> areas = null)
        {
            if (region == null)
                return;

            // InvertedMatrix maps device space into axis space, so its inverse maps the
            // per-category strips back to device space.
            Matrix3x2.Invert(region.InvertedMatrix, out var matrix);

            var axis = region.Axis;
            var bounds = region.Bounds;

            // The four corners of the bounds are moved into axis space, and the minimum and
            // maximum X give the series' horizontal span even under rotation.
            var points = new[]
                         {
                             new Vector2(bounds.Left, bounds.Top),
                             new Vector2(bounds.Left, bounds.Bottom),
                             new Vector2(bounds.Right, bounds.Bottom),
                             new Vector2(bounds.Right, bounds.Top)
                         }.Select(p => Vector2.Transform(p, region.InvertedMatrix)).ToArray();
            var leftX = points[0].X;
            var rightX = points[0].X;
            foreach (var point in points)
            {
                leftX = Math.Min(leftX, point.X);
                rightX = Math.Max(rightX, point.X);
            }

            var groupName = $"{chart.Name}_{Guid.NewGuid():N}";
            axis.GetPointsRange(out var firstIndex, out var pointCount);

            for (var index = 0; index < pointCount; index++)
            {
                var seriesIndex = region.SeriesIndex;
                var categoryIndex = firstIndex + index;
                var dataPoint = chart.DataPointCollection[seriesIndex, categoryIndex];
                axis.GetPointBounds(firstIndex + index, out var x0, out var x1);

                // Categories wholly outside the span are skipped, and edges that only touch count
                // as outside.
                if (x0 >= rightX || x1 <= leftX)
                    continue;

                // Each strip spans the category along the axis and the full area height. For
                // example, x0=10 and x1=30 give (10, 0, 20, Height), which is then moved to device
                // space and clipped to the series region.
                var pointRgn = RegionEx.CreateRegion(new RectangleF(x0, 0, x1 - x0, area.Height));
                pointRgn.Transform(matrix);
                pointRgn.Intersect(region.Region);

                var id = GetDataPointIndex(chart, seriesIndex, categoryIndex);
                var id2 = id.ToString(CultureInfo.InvariantCulture);
                Tooltip tooltip = null;

                if (!string.IsNullOrEmpty(dataPoint.ToolTip))
                {
                    var members = chart.PlainCategoryMembers;
                    var csLeft = (members.Length != 0 && members[categoryIndex] != null ? GetFirstChartMemberToSelectGroup(members[categoryIndex], chart) : null);
                    tooltip = new Tooltip($"{groupName}-{categoryIndex}-{seriesIndex}", csLeft, dataPoint.ToolTip);
                }

                var interactiveArea = new QuaveRen.Rendering.Components.InteractiveArea(id2, pointRgn, dataPoint.Action, tooltip);
                if (HasInteraction(dataPoint) || !string.IsNullOrEmpty(dataPoint.ToolTip))
                    interactivityMap.Add(interactiveArea);
                areas?.Add(interactiveArea);
            }
        }

        /// <summary>
        /// The series-major index means that with 5 categories, series 2 and category 3 give 2*5+3
        /// = 13.
        /// </summary>
        internal static int GetDataPointIndex(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart chart, int seriesIndex, int categoryIndex)
        {
            var categoryCount = chart.DataPointCollection.CategoryCount;
            return seriesIndex * categoryCount + categoryIndex;
        }

        /// <summary>
        /// Only a bookmark link, a hyperlink or a drillthrough with a report name counts, checked
        /// in that order.
        /// </summary>
        internal static bool HasInteraction(IChartDataPoint dataPoint)
        {
            //only validate supported actions
            var action = dataPoint.Action;
            if (action == null)
                return false;

            if (!string.IsNullOrEmpty(action.BookmarkLink))
                return true;

            if (!string.IsNullOrEmpty(action.HyperLink))
                return true;

            if (action.Drillthrough != null)
                return !string.IsNullOrEmpty(action.Drillthrough.ReportName);

            return false;
        }

        internal static bool HasTooltip(IChartDataPoint dataPoint)
        {
            return !string.IsNullOrEmpty(dataPoint.ToolTip);
        }

        /// <summary>
        /// For funnel and pyramid charts with at least one category grouping and a parent member,
        /// the member chain is reversed to run from root downward. The label at level
        /// CategoryGroupingsCount-1 is returned, so a count of 1 with Year above Quarter gives
        /// Year. Other charts return the member's own label.
        /// </summary>
        private static string GetFirstChartMemberToSelectGroup(IChartMember member, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart chart)
        {
            var label = member.Label;

            if (chart.Type != ChartType.Funnel && chart.Type != ChartType.Pyramid || chart.CategoryGroupingsCount < 1 || member.Parent == null)
                return label;

            var res = new List<string>();
            while (member != null)
            {
                res.Add(member.Label);
                member = member.Parent;
            }

            res.Reverse();
            return res[chart.CategoryGroupingsCount - 1];
        }
    }

    /// <summary>
    /// Holds the first shape of a series run. Region is that shape's own object, which grows as
    /// later shapes are unioned into it.
    /// </summary>
    internal sealed class ChartShapeRegion
    {
        public readonly RegionEx Region;
        public readonly Matrix3x2 InvertedMatrix;
        public readonly ChartAxis2 Axis;
        public readonly int SeriesIndex;
        public readonly RectangleF Bounds;

        public ChartShapeRegion(ShapeArea2 shapeArea, int seriesIndex)
        {
            Region = shapeArea.Region;
            // The caller has checked that InvertedTransform is non-null before constructing this.
            InvertedMatrix = shapeArea.InvertedTransform.Value;
            Axis = shapeArea.DrawParams.CoordReverser as ChartAxis2;
            Bounds = shapeArea.Bounds;
            SeriesIndex = seriesIndex;
        }
    }

#pragma warning restore
}
