/*
 * Draws a chart onto a drawing canvas. When a layout area is supplied, it also turns the hit-test
 * shapes recorded during drawing into interactive areas that carry each data point's action and
 * tooltip. Render measures the chart only while its bound rectangle is still empty, then draws it
 * through a Device2d. Still holding the chart lock, it hands the device's image map to
 * FillInteractivityMap. FillInteractivityMap makes one area per item shape and merges consecutive
 * series-wide shapes into a ComplexInteractivityRegion, which AddComplexRegion slices into
 * per-category areas by axis bounds. Both paths build point ids with GetPointIndex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Layout;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart
{
	internal static class ChartRenderer
	{
		internal static void Render(CoreChart chartBuilder, ITextMetricsProvider metricsProvider,
			IDrawingCanvas canvas, ILayoutArea area, RectangleF rectangle)
		{
			// The canvas smoothing mode is saved so the finally block restores it even if
			// measuring or drawing throws.
			SmoothingModeEx origMode = canvas.SmoothingMode;
			try
			{
				canvas.SmoothingMode = SmoothingModeEx.HighQuality;
				// An image map is collected only when there is a layout area to receive
				// interactivity; a null area means plain drawing.
				bool fillImageMap = (area != null);
				// InputRegion truncates width and height to int, while OutputRegion uses
				// Rectangle.Ceiling of the target. A 100.6 x 50.2 target gives a 100 x 50 input
				// and an output whose edges are rounded up.
				var dev = new Device2d(new CanvasAdapter(canvas, metricsProvider))
				{
					InputRegion = new Bar((int)rectangle.Width, (int)rectangle.Height, 100),
					OutputRegion = Rectangle.Ceiling(rectangle),
					Projection = ProjectionType.Identical
				};

				if (fillImageMap)
				{
					dev.ImageMap = new ImageMap();
				}

				// The plane origin is placed at y = rectangle height, with the second axis set to
				// -OrtY, which reverses the vertical direction relative to the canvas.
				dev.SetPlane(new Vector3d(0, rectangle.Height, 0), Vector3d.OrtX, -Vector3d.OrtY);


				// Measuring, setting the bound rect, drawing and reading the drawn shapes all run
				// under one lock on the shared chart, so another render cannot change it in
				// between.
				lock (chartBuilder.Chart)
				{
					// Prepare and SetBoundRect run only while BoundRect is empty. A builder that
					// already has a bound rect is drawn with its existing layout.
					if (chartBuilder.BoundRect.IsEmpty)
					{
						// The measuring device copies the drawing device's regions, projection and
						// plane, so measured sizes match what Draw produces.
						var msrDev = new MeasuringDevice(metricsProvider, chartBuilder.Chart)
						{
							InputRegion = dev.InputRegion,
							OutputRegion = dev.OutputRegion,
							Projection = dev.Projection
						};
						msrDev.SetPlane(new Vector3d(0, rectangle.Height, 0), Vector3d.OrtX, -Vector3d.OrtY);

						// Prepare must run before SetBoundRect; both use the measuring device, not
						// the drawing device.
						chartBuilder.Prepare(msrDev);
						chartBuilder.SetBoundRect(msrDev, new RectangleF(0, 0, rectangle.Width, rectangle.Height));
					}

					chartBuilder.Draw(dev, null);
					if (fillImageMap)
					{
						FillInteractivityMap(chartBuilder.Chart, dev.ImageMap, area as ILayoutAreaInternal);
					}
				}
			}
			finally
			{
				canvas.SmoothingMode = origMode;
			}
		}

		private static void FillInteractivityMap(IChart chart, ImageMap imageMap, ILayoutAreaInternal area)
		{
			if (imageMap == null)
				return;
			if (area == null)
				return;
			if (chart.DataPointCollection == null || chart.DataPointCollection.Count == 0)
				return;

			IList<InteractiveArea> interactivityMap = area.InteractivityAreas;
			// Areas are added only when the list exists and is still empty. An area that already
			// holds interactivity is left untouched, so repeated renders do not add duplicates.
			if (interactivityMap == null || interactivityMap.Count > 0)
				return;

			// complexAreas receives every area produced, published or not, for the overlap pass at
			// the end. lastComplexArea accumulates a run of series-wide shapes from one series.
			var complexAreas = new List<InteractiveArea>();
			ComplexInteractivityRegion lastComplexArea = null;

			// A new GUID on each call keeps tooltip ids distinct between charts with the same name
			// and between renders.
			var areasIdPrefix = $"{chart.Name}_{Guid.NewGuid():N}";

			// Shapes are visited from the last recorded to the first, which fixes the order of
			// complexAreas used by the overlap pass.
			for (int i = imageMap.Shapes.Count - 1; i >= 0; i--)
			{
				ShapeArea shapeArea = imageMap.Shapes[i];
				// Only shapes with a region, draw parameters and a SeriesView handler are turned
				// into areas.
				if (shapeArea.Region == null || shapeArea.DrawParams == null || !(shapeArea.Handler is SeriesView))
					continue;

				int seriesIndex = ((SeriesView)shapeArea.Handler).DataSeriesIndex;
				// A negative item index, together with an inverse transform and a coordinate
				// reverser, marks a shape that spans many categories and is split per category
				// later.
				if (shapeArea.DrawParams.ItemIndex < 0 && shapeArea.InvertedTransform != null &&
					shapeArea.DrawParams.CoordReverser != null)
				{
					if (lastComplexArea != null)
					{
						// Consecutive series-wide shapes of the same series are unioned into one
						// region. A change of series flushes the pending region and starts a new
						// one.
						if (lastComplexArea.SeriesIndex == seriesIndex)
						{
							lastComplexArea.Region.Union(shapeArea.Region);
						}
						else
						{
							AddComplexRegion(chart, lastComplexArea, area, interactivityMap, complexAreas);
							lastComplexArea = null;
						}
					}

					if (lastComplexArea == null)
					{
						lastComplexArea = new ComplexInteractivityRegion(shapeArea, seriesIndex);
					}

				}
				else if (shapeArea.DrawParams.ItemIndex >= 0)
				{
					// An item shape maps to exactly one data point through its series and category
					// indexes.
					int categoryIndex = shapeArea.DrawParams.ItemIndex;
					IChartDataPoint dataPoint = chart.DataPointCollection[seriesIndex, categoryIndex];
					// Any pending series-wide region is flushed before this point's area is added.
					if (lastComplexArea != null)
					{
						AddComplexRegion(chart, lastComplexArea, area, interactivityMap);
						lastComplexArea = null;
					}
					int outPointIndex = GetPointIndex(chart, seriesIndex, categoryIndex);
					var id = outPointIndex.ToString(CultureInfo.InvariantCulture);
					Tooltip toolTip = null;
					if (!string.IsNullOrEmpty(dataPoint.ToolTip))
					{
						var member = chart.PlainCategoryMembers;
						string categoryLabel = member.Length != 0 && member[categoryIndex] != null
							? GetCategoryLabel(member[categoryIndex], chart)
							: null;
						toolTip = new Tooltip($"{areasIdPrefix}-{categoryIndex}-{seriesIndex}", categoryLabel,
							dataPoint.ToolTip);
					}

					var pointInfo = new InteractiveArea(id, shapeArea.Region.Clone(), dataPoint.Action, toolTip);
					// Only points with a navigation action or a tooltip are published. Every point
					// still goes into complexAreas, where it can mask areas later in the list.
					if (IsActionSpecified(dataPoint) || !string.IsNullOrEmpty(dataPoint.ToolTip))
					{
						interactivityMap.Add(pointInfo);
					}
					complexAreas.Add(pointInfo);
				}
			}

			// The pending series-wide region left at the end of the loop is flushed here.
			if (lastComplexArea != null)
			{
				AddComplexRegion(chart, lastComplexArea, area, interactivityMap, complexAreas);
			}

			if (interactivityMap.Count == 0)
				return;

			// Each unpublished area has its compiled rectangles and polygons excluded from every
			// later published area in complexAreas. For example, with A (unpublished) followed by
			// B (published), A's shape is cut out of B.
			var areasCache = new HashSet<string>(interactivityMap.Select(a => a.Id));
			for (var i = 0; i < complexAreas.Count; i++)
			{
				var sourceArea = complexAreas[i];
				if (areasCache.Contains(sourceArea.Id))
				{
					continue;
				}

				var entities = sourceArea.Region.Compile().Entities;
				foreach (var area1 in complexAreas.Skip(i+1).Where(x => areasCache.Contains(x.Id)))
				{
					if (area1.Region != null && sourceArea.Region != null)
					{
						foreach (var entity in entities)
						{
							if (entity.IsRect)
							{
								area1.Region.Exclude(entity.Rectangle);
							}
							else
							{
								var path = new PathEx();
								path.AddPolygon(entity.Points);
								area1.Region.Exclude(path);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Splits a merged series-wide region into one area per category. Each category's axis span
		/// becomes a strip, which is transformed to output space and intersected with the merged
		/// region's shape.
		/// </summary>
		private static void AddComplexRegion(IChart chart, ComplexInteractivityRegion region, ILayoutArea area,
			IList<InteractiveArea> interactivityMap, IList<InteractiveArea> areas = null)
		{
			if (region == null)
				return;

			// InvertedMatrix maps output space to axis space; inverting it gives the matrix that
			// brings axis-space strips back to output space.
			Matrix3x2.Invert(region.InvertedMatrix, out Matrix3x2 matrix);
			// The axis reports its category range as first and count; loop step i handles category
			// first + i.
			region.Axis.GetPointsRange(out int first, out int count);

			// The four corners of the region's bounding box are mapped into axis space to find the
			// X range it covers.
			var corners =
				new[]
				{
					new Vector2(region.Bounds.Left, region.Bounds.Top),
					new Vector2(region.Bounds.Left, region.Bounds.Bottom),
					new Vector2(region.Bounds.Right, region.Bounds.Bottom),
					new Vector2(region.Bounds.Right, region.Bounds.Top)
				}.Select(p => Vector2.Transform(p, region.InvertedMatrix)).ToArray();

			var areasXMin = corners[0].X;
			var areasXMax = corners[0].X;
			foreach (var p in corners)
			{
				areasXMin = Math.Min(areasXMin, p.X);
				areasXMax = Math.Max(areasXMax, p.X);
			}

			string areaIdPrefix = $"{chart.Name}_{Guid.NewGuid():N}";
			CompiledRegion intersectionRegion = region.Region.Compile();
			for (int i = 0; i < count; i++)
			{
				int seriesIndex = region.SeriesIndex;
				int categoryIndex = first + i;
				IChartDataPoint dataPoint = chart.DataPointCollection[seriesIndex, categoryIndex];
				region.Axis.GetPointBounds(first + i, out float left, out float right);
				// A category whose span lies outside that X range, or only touches an edge of it,
				// gets no area. With the region spanning 10..50, a category at 50..60 is skipped.
				if (left >= areasXMax || right <= areasXMin)
					continue;

				// The strip starts at axis-space Y 0 and is as tall as the layout area before it
				// is transformed.
				var pointRegion = RegionEx.CreateRegion(new RectangleF(left, 0, right - left, area.Height));
				pointRegion.Transform(matrix);
				// The strip is intersected with each rectangle or polygon of the merged region in
				// turn.
				foreach (var entity in intersectionRegion.Entities)
				{
					if (entity.IsRect)
					{
						pointRegion.Intersect(entity.Rectangle);
					}
					else
					{
						var path = new PathEx();
						path.AddPolygon(entity.Points);
						pointRegion.Intersect(path);
					}
				}

				// The id uses the same scheme as item shapes.
				int outPointIndex = GetPointIndex(chart, seriesIndex, categoryIndex);
				var id = outPointIndex.ToString(CultureInfo.InvariantCulture);

				Tooltip toolTip = null;
				if (!string.IsNullOrEmpty(dataPoint.ToolTip))
				{
					var member = chart.PlainCategoryMembers;
					string categoryLabel = member.Length != 0 && member[categoryIndex] != null
						? GetCategoryLabel(member[categoryIndex], chart)
						: null;
					toolTip = new Tooltip($"{areaIdPrefix}-{categoryIndex}-{seriesIndex}", categoryLabel,
						dataPoint.ToolTip);
				}

				var pointInfo = new InteractiveArea(id, pointRegion, dataPoint.Action, toolTip);
				if (IsActionSpecified(dataPoint) || !string.IsNullOrEmpty(dataPoint.ToolTip))
				{
					interactivityMap.Add(pointInfo);
				}
				// areas is optional. When it is omitted, the per-category areas can still be
				// published but are not recorded for the overlap pass.
				areas?.Add(pointInfo);
			}
		}

		/// <summary>
		/// Row-major flat index. Series 2, category 3 with 5 categories gives 2 * 5 + 3 = 13.
		/// </summary>
		internal static int GetPointIndex(IChart chart, int seriesIndex, int categoryIndex)
		{
			int categoryCount = chart.DataPointCollection.CategoryCount; 
			int result = (seriesIndex) * categoryCount + categoryIndex;
			return result;
		}

		/// <summary>
		/// True only when the bookmark link, the hyperlink or the drill-through report name is
		/// non-empty; an action with all three empty counts as none.
		/// </summary>
		internal static bool IsActionSpecified(IChartDataPoint dataPoint)
		{
			var action = dataPoint.Action;
			if (action == null)
			{
				return false;
			}
			return 
                !string.IsNullOrEmpty(action.BookmarkLink) ||
                !string.IsNullOrEmpty(action.HyperLink) ||
                (action.Drillthrough != null && !string.IsNullOrEmpty(action.Drillthrough.ReportName));
		}

		internal static bool IsToolTipSpecified(IChartDataPoint dataPoint)
		{
			return !string.IsNullOrEmpty(dataPoint.ToolTip);
		}

        /// <summary>
        /// For pie, doughnut, funnel and pyramid charts, labels are collected from the member up to
        /// the root, reversed to root-first order, and index CategoryGroupingsCount - 1 is
        /// returned. With the chain Year &gt; Quarter &gt; Month and one grouping, Year's label is
        /// used. Other chart types use the member's own label.
        /// </summary>
        private static string GetCategoryLabel(IChartMember member, IChart chart)
        {
			string result = member.Label;
			if (chart.Type == ChartType.Pie || chart.Type == ChartType.Doughnut ||
				chart.Type == ChartType.Funnel || chart.Type == ChartType.Pyramid)
			{
				// A root member, or a chart with no category groupings, keeps the member's own
				// label.
				if (chart.CategoryGroupingsCount < 1 || member.Parent == null)
				{
					return result;
				}
				List<string> labels = new List<string>();
				while (member != null)
				{
					labels.Add(member.Label);
					member = member.Parent;
				}
				labels.Reverse();
				result = labels[chart.CategoryGroupingsCount - 1];
			}
			return result;
		}
	}

	/// <summary>
	/// Holds the first series-wide shape of a run: its region (later shapes of the same series are
	/// unioned into it), its inverse transform, the axis used for category bounds, its bounding box
	/// and its series. InvertedTransform must be non-null because its Value is read.
	/// </summary>
	internal sealed class ComplexInteractivityRegion
	{
		public readonly RegionEx Region;
		public readonly Matrix3x2 InvertedMatrix;
		public readonly Axis Axis;
		public readonly int SeriesIndex;
		public readonly RectangleF Bounds;

		public ComplexInteractivityRegion(ShapeArea shapeArea, int seriesIndex)
		{
			Region = shapeArea.Region;
			InvertedMatrix = shapeArea.InvertedTransform.Value;
			Axis = shapeArea.DrawParams.CoordReverser as Axis;
			Bounds = shapeArea.Bounds;
			SeriesIndex = seriesIndex;
		}
	}
}
