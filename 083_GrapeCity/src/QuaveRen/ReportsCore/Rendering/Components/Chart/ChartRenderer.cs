/*
 * Draws a prepared chart onto a drawing canvas and, when a layout area is given, turns the drawn
 * shapes into clickable interactive areas. Render wraps the canvas in an adapter and a 2D device,
 * lays the chart out first when no bound rectangle is set, and draws under a lock on the chart. It
 * then fills either the layout interactivity map or the image map. Data point areas are keyed by a
 * flattened series/category index, and shapes spanning a series are merged and later sliced per
 * category.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart
{
	/// <summary>
	/// This is an implementation of the chart rendering.
	/// </summary>
	internal static class ChartRenderer
	{
        /// <summary>
        /// Implements chart rendering.
        /// </summary>
        /// <param name="chartBuilder">An instance of a <see cref="CoreChartBuilderBase"/> descendant that holds all visualization parameters.</param>
		/// <param name="canvas">The surface to draw to.</param>
		/// <param name="area">The layout area.</param>
		/// <param name="rectangle">The rectangle.</param>
		internal static void Render(CoreChartBuilderBase chartBuilder, IDrawingCanvas canvas, ILayoutArea area, RectangleF rectangle)
		{
			// set image quality
            var smoothingMode = canvas.SmoothingMode;
			// HighQuality holds for the whole draw; the mode saved just above is restored in the
			// finally block even when drawing throws.
			canvas.SmoothingMode = SmoothingModeEx.HighQuality;
			try
			{
				bool isInteractive = (area != null);

				var customCanvas = new CanvasAdapter(canvas); // As ChartGraphics requires its own Canvas implementation (ReportsCore approach), we have to use an adapter for the reportsCore DrawingCanvas
				var chartGraphics = new Device2d(customCanvas);
				// Input size is truncated while OutputRegion is rounded up: a 100.4 by 50.6
				// rectangle gives input 100 by 50 and output 101 by 51.
				chartGraphics.InputRegion = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Bar((int)rectangle.Width, (int)rectangle.Height, 100);
				chartGraphics.OutputRegion = Rectangle.Ceiling(rectangle);
				chartGraphics.Projection = ProjectionType.Identical;
				if (isInteractive)
					chartGraphics.ImageMap = new ImageMap();
				// Puts the origin at the rectangle's bottom-left corner with X to the right and Y
				// reversed, so drawing coordinates grow upward.
				chartGraphics.SetPlane(new Vector3d(0, rectangle.Height, 0), Vector3d.OrtX, -Vector3d.OrtY);

                // The lock stops concurrent renders of the same chart from measuring, setting the
                // bound rectangle and drawing at once.
                lock (chartBuilder.Chart)
				{
                    // chart.ChartBoundRectangle is empty for interactive render only.
                    if (chartBuilder.CoreChart.BoundRect.IsEmpty)
                    {
                        var vSize = (ITextMetricsProvider)chartBuilder.ServiceProvider.GetService(typeof(ITextMetricsProvider))
                                    ?? new TextMetricsProvider(chartBuilder.ServiceProvider);
                        var measuringDevice = new MeasuringDevice(vSize, chartBuilder.Chart);

                        // assuming we have the same graphics
                        measuringDevice.InputRegion = chartGraphics.InputRegion;
                        measuringDevice.OutputRegion = chartGraphics.OutputRegion;
                        measuringDevice.Projection = chartGraphics.Projection;
                        measuringDevice.SetPlane(new Vector3d(0, rectangle.Height, 0), Vector3d.OrtX, -Vector3d.OrtY);

                        // Prepare runs before SetBoundRect, and layout uses a rectangle at origin
                        // 0,0 with the render size rather than the canvas position.
                        chartBuilder.CoreChart.Prepare(measuringDevice);
                        chartBuilder.CoreChart.SetBoundRect(measuringDevice, new RectangleF(0, 0, rectangle.Width, rectangle.Height));
                    }

                    chartBuilder.CoreChart.Draw(chartGraphics, null);
					if (isInteractive)
					{
						var chart = chartBuilder.Chart;
					    // GraphicsCanvas renders add entries to the layout area's interactivity
					    // map; other canvases get image map areas shifted by the negative area
					    // position, which makes them relative to the area.
					    if (canvas is GraphicsCanvas)
					        FillInteractivityMap(chart, chartGraphics.ImageMap, area as ILayoutAreaInternal);
					    else
					       ChartImageRenderer.FillImageMapAreas(chart, chartGraphics.ImageMap, -area.Left, -area.Top);
					}
				}
			}
			catch (Exception ex)
			{
				// Failures are traced and swallowed, so the caller gets no exception and the
				// canvas may hold a partly drawn chart.
				DiagContext.Layout.TraceError("Failed to render chart: {0}", ex);
            }
			finally
			{
				canvas.SmoothingMode = smoothingMode;
			}
		}

		/// <summary>
		/// Retrieves charts interactivity data and fills interactivity map. 
		/// </summary>
		/// <param name="chart">Chart.</param>
		/// <param name="imageMap">Chart image map.</param>
		/// <param name="area">Layout area corresponding to chart.</param>
		private static void FillInteractivityMap(IChart chart, ImageMap imageMap, ILayoutAreaInternal area)
		{
            // A missing map or area is reported as a failure, while a chart without data points is
            // only a warning; all three stop the fill.
            if (imageMap == null)
            {
                DiagContext.Data.Fail("Chart.FillInteractivityMap: Invalid image map");
                return;
            }
            if (area == null)
            {
                DiagContext.Data.Fail("Chart.FillInteractivityMap: Invalid layout area");
                return;
            }
            if (chart.DataPointCollection == null || chart.DataPointCollection.Count == 0)
            {
                DiagContext.Data.TraceWarning("Chart.FillInteractivityMap: DataPoint collection is undefined or an empty");
                return;
            }

            var interactivityMap = InteractivityBuilder.InteractivityMap(area);
            if (interactivityMap == null)
                return;
            var renderedCharInteractiveAreas = new List<InteractiveArea>();
            ComplexInteractivityRegion combinedRegion = null;
            // The pre-decrement walks shapes from last to first: 3 shapes give indexes 2, 1, 0.
            var shapesCount = imageMap.Shapes.Count;
            while (--shapesCount >= 0)
            {
                var shapeArea = imageMap.Shapes[shapesCount];
                // Only shapes with a region, draw parameters and a SeriesView handler take part;
                // the handler supplies the series index.
                if (shapeArea.Region == null || shapeArea.DrawParams == null || !(shapeArea.Handler is SeriesView seriesView))
                    continue;
                var seriesIndex = seriesView.DataSeriesIndex;
                // A negative item index with an inverted transform and a coordinate reverser marks
                // a shape not bound to one item. Consecutive shapes like this from one series are
                // united into one pending region, and a shape from another series flushes the
                // pending one first.
                if (shapeArea.DrawParams.ItemIndex < 0 && shapeArea.InvertedTransform != null && shapeArea.DrawParams.CoordReverser != null)
                {
                    if (combinedRegion != null)
                    {
                        if (combinedRegion.SeriesIndex == seriesIndex)
                        {
                            if (combinedRegion.InvertedMatrix != shapeArea.InvertedTransform || !ReferenceEquals(shapeArea.DrawParams.CoordReverser, combinedRegion.Axis))
                                DiagContext.Layout.TraceWarning("Chart.FillInteractivityMap: different matrices or axes for regions");
                            combinedRegion.Region.Union(shapeArea.Region);
                            continue;
                        }
                        AddComplexRegion(chart, combinedRegion, area, interactivityMap);
                        combinedRegion = null;
                    }
                    if (combinedRegion == null)
                        combinedRegion = new ComplexInteractivityRegion(shapeArea, seriesIndex);
                }
                else if (shapeArea.DrawParams.ItemIndex >= 0)
                {
                    var itemIndex = shapeArea.DrawParams.ItemIndex;
                    var dataPoint = chart.DataPointCollection[seriesIndex, itemIndex];
                    var dataPointRender = IsActionSpecified(dataPoint);

                    if (combinedRegion != null)
                    {
                        AddComplexRegion(chart, combinedRegion, area, interactivityMap);
                        combinedRegion = null;
                    }
                    var region = GrapeCity.QuaveRen.Rendering.RegionEx.CreateRegion();
                    region.MakeEmpty();
                    region.Region.Union(shapeArea.Region);
                    // The key is the flattened point index as an invariant-culture string: with 5
                    // categories, series 1 and item 4 give "9".
                    var pointIndex = GetPointIndex(chart, seriesIndex, itemIndex);
                    var strPointIndex = pointIndex.ToString(CultureInfo.InvariantCulture);
                    var interactiveArea = new InteractiveArea(strPointIndex, area, VisualShape.Region(region));
                    if (dataPointRender)
                        interactivityMap.Add(interactiveArea);
                    renderedCharInteractiveAreas.Add(interactiveArea);
                }
            }
            // The last pending series region is flushed here, and only this flush also records its
            // areas in the local list.
            if (combinedRegion != null)
                AddComplexRegion(chart, combinedRegion, area, interactivityMap, renderedCharInteractiveAreas);

            if (interactivityMap.Count == 0)
                return;

            // For each recorded area with no map entry, VisualShape.Exclude is called with every
            // later-listed area that has one; because of the reverse walk, later-listed means
            // drawn earlier. An empty map returns before this step.
            for (var i = 0; i < renderedCharInteractiveAreas.Count; i++)
            {
                var curArea = renderedCharInteractiveAreas[i];
                if (interactivityMap.Contains(curArea))
                    continue;
                var charPrevIntersecAreas = renderedCharInteractiveAreas.Skip(i+1).Where(x => interactivityMap.Contains(x)); 
                foreach (var charPrevIntersecArea in charPrevIntersecAreas)
                {
                    if (charPrevIntersecArea.VisualShape != null && curArea.VisualShape != null)
                        VisualShape.Exclude(charPrevIntersecArea.VisualShape, curArea.VisualShape);
                }
            }
        }

        /// <summary>
        /// Splits a merged series region into one interactive area per axis category that the
        /// region touches and whose data point has an action; areas is filled only when given.
        /// </summary>
        private static void AddComplexRegion(IChart chart, ComplexInteractivityRegion region, ILayoutArea area, MetadataDictionary interactivityMap, IList<InteractiveArea> areas = null)
        {
            if (region == null)
                return;

            // The stored matrix maps device space to axis space, and an inverted clone maps back;
            // cloning leaves the stored matrix unchanged.
            var deviceMatrix = region.InvertedMatrix.Clone();
            deviceMatrix.Invert();
            region.Axis.GetPointsRange(out var begin, out var count);

            var corners = new[]
            {
                new PointF(region.Bounds.Left, region.Bounds.Top),
                new PointF(region.Bounds.Left, region.Bounds.Bottom),
                new PointF(region.Bounds.Right, region.Bounds.Bottom),
                new PointF(region.Bounds.Right, region.Bounds.Top)
            };
            // The corners of the first shape's bounds are mapped into axis space in place, and
            // their smallest and largest X give the span the region covers.
            region.InvertedMatrix.TransformPoints(corners);
            float minX = corners[0].X, maxX = corners[0].X;
            foreach (PointF p in corners)
            {
                minX = Math.Min(minX, p.X);
                maxX = Math.Max(maxX, p.X);
            }

            for (var i = 0; i < count; i++)
            {
                var seriesIndex = region.SeriesIndex;
                var categoryIndex = begin + i;
                var dataPoint = chart.DataPointCollection[seriesIndex, categoryIndex];

                region.Axis.GetPointBounds(begin + i, out var startBound, out var endBound);
                // Touching edges don't count as overlap: with minX 10 and maxX 30, a category from
                // 30 to 40 is skipped.
                if (startBound >= maxX || endBound <= minX)
                    continue;

                // A strip as wide as the category, reaching from 0 to the area's bottom edge, is
                // moved to device space and clipped to the merged region, leaving the part of the
                // series shape inside that category.
                var categoryArea = GrapeCity.QuaveRen.Rendering.RegionEx.CreateRegion(new RectangleF(startBound, 0, endBound - startBound, area.Top + area.Height));
                categoryArea.Transform(deviceMatrix);
                categoryArea.Region.Intersect(region.Region);

                if (!IsActionSpecified(dataPoint))
                    continue;

                if (categoryArea.GetBounds().IsEmpty) // to prevent crashing on receiving an empty visual shape
                    continue;

                var index = GetPointIndex(chart, seriesIndex, categoryIndex);
                var strIndex = index.ToString(CultureInfo.InvariantCulture);
                var interactiveArea = new InteractiveArea(strIndex, area, VisualShape.Region(categoryArea));
                interactivityMap.Add(interactiveArea);
                areas?.Add(interactiveArea);
            }
        }

        /// <summary>
        /// Flattens series and category into one index, series first: with 4 categories, series 2
        /// and category 3 give 2*4+3 = 11.
        /// </summary>
        internal static int GetPointIndex(IChart chart, int seriesIndex, int categoryIndex)
        {
            var categoryCount = chart.DataPointCollection.CategoryCount;
            return seriesIndex * categoryCount + categoryIndex;
        }

        /// <summary>
        /// True only when an action exists and its bookmark link, hyperlink or drillthrough report
        /// name is non-empty; a null Drillthrough counts as no report name.
        /// </summary>
        internal static bool IsActionSpecified(IChartDataPoint dataPoint)
        {
            var action = dataPoint.Action;
            return action != null &&
                   (!String.IsNullOrEmpty(action.BookmarkLink) ||
                   !String.IsNullOrEmpty(action.HyperLink) ||
                   !String.IsNullOrEmpty(action.Drillthrough?.ReportName));
            // The condition above doesn't contain dataPoint.Action.DocumentMapLabel,
            // because we check it bofore rendering to make scene with all actions to do their work
            // (to avoid map area blocking).
        }

        internal static bool IsToolTipSpecified(IChartDataPoint dataPoint) => !String.IsNullOrEmpty(dataPoint.ToolTip);
	}

    /// <summary>
    /// Pending state for merged series shapes: the region that receives the unions, plus the first
    /// shape's inverted matrix, axis and bounds, which later unions leave unchanged.
    /// </summary>
    internal sealed class ComplexInteractivityRegion
    {
        public readonly Region Region;
        public readonly Matrix InvertedMatrix;
        public readonly GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Axis Axis;
        public readonly int SeriesIndex;
        public readonly RectangleF Bounds;

        public ComplexInteractivityRegion(ShapeArea shapeArea, int seriesIndex)
        {
            Region = shapeArea.Region;
            InvertedMatrix = shapeArea.InvertedTransform;
            Axis = shapeArea.DrawParams.CoordReverser as GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Axis;
            Bounds = shapeArea.Bounds;
            SeriesIndex = seriesIndex;
        }
    }
}
