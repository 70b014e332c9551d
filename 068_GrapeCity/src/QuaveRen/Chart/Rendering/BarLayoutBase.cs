/*
 * Turns series values into drawable chart items for several chart kinds. These are floating bars
 * between consecutive values, stacked areas, stacked three-dimensional columns, and clustered bars
 * that stack positive and negative values apart. Each layout takes horizontal positions from the
 * label range and label spans of the source axis. The target scale maps data values to vertical
 * positions, and the computed point positions are written into the shared SeriesPointBuffer. The
 * three-dimensional columns depend on draw order: back faces, sorted segments with sorted side
 * faces and end caps, and front faces are painted in passes chosen from renderer visibility tests.
 * The sealed subclasses pass customAttributes as true to their base constructors, and BarLayout
 * also replaces how each floating bar element is built.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Draws traditional floating bars.
	/// </summary>
	internal class BarLayoutBase: MarkerLegendBase
	{
		/// <summary>
		/// Fraction of a label span left empty on each side of a floating bar; with the 0.8 width
		/// factor the bar stays centred in its slot.
		/// </summary>
		private const float BarMargin = 0.1f;

		public BarLayoutBase(ChartLayer layer): base(layer, false)
		{
		}

		protected BarLayoutBase(ChartLayer layer, bool customAttributes): base(layer, customAttributes)
		{
		}

		#region Custom Attributes Applying
		/// <summary>
		/// Draws one bar for each pair of consecutive visible values, buffers each bar centre for
		/// the series, then hands the collected items to the renderer under the series mouse
		/// handler.
		/// </summary>
		protected override void RenderSeries(ChartRendererBase renderer, DataSeries series, int seriesIndex, ref SeriesPointBuffer buffer)
		{
			IAxisValues values = series.FirstPoint;
			AxisBase2 axis = Context.SourceSpace;

			int first;
			int count;
			axis.GetLabelRange(out first, out count);

			// A label range that starts before the data is cut back to index 0; for example first
			// -2 and count 10 become first 0 and count 8.
			if (first < 0) {
				count += first;
				first = 0;
			}

			// Limits count so that first + index never passes values.LastIndex.
			count = Math.Min(count, values.LastIndex - first);
			// A bar needs a previous and a current value, so fewer than two points draws nothing.
			if (count < 2) {
				return;
			}

			var items = new ArrayList();

			// low and high both start at the first visible value and are then carried from one
			// iteration to the next.
			float low, high = low = (float) values[first];
			for (int index = 1; index < count; ++index) {
				var value = (float) values[first + index];
				Direction direction;
				// On a rise the previous high becomes low and the new value becomes high;
				// otherwise high takes the previous low and the new value becomes low. For
				// example, 5 then 8 gives an Up bar from 5 to 8.
				if (value > high) {
					direction = Direction.Up;
					low = high;
					high = value;
				} else {
					direction = Direction.Down;
					high = low;
					low = value;
				}

				float start, end;
				// The bar for point index sits in the label slot of point index - 1.
				Context.SourceSpace.GetLabelSize(first + index - 1, out start, out end);
				// Example: a span from 100 to 150 gives x = 105 and width = 40, leaving 5 units on
				// each side.
				float x = start + (end - start) * BarMargin;
				float y = Context.TargetSpace.ValueToPosition(low);
				float width = (end - start) * 0.8f;
				// height is the difference of two scale positions and can be negative, depending
				// on how the target scale maps values.
				float height = Context.TargetSpace.ValueToPosition(high) - y;
				var bounds = new RectangleF(x, y, width, height);
				// Bars no wider than one unit get no element, but their centre is still written to
				// the buffer below.
				if (width > 1) {
					var item = CreateElement(bounds, direction, series.Style);
					if (item != null) {
						items.Add(item);
					}
				}

				var center = new PointF(x + width / 2, y + height / 2);
				buffer.SetPoint(seriesIndex, index, center);
			}
	
			SortItems(items, renderer);

			// The -1 passed to DrawParams is used for the whole series rather than for a single
			// point.
			using (new ChartExtensions.DrawScope(series.MouseHandler, renderer, new GrapeCity.QuaveRen.Chart.Graphics.DrawParams(-1, Context.SourceSpace))) {
				renderer.AddItems(items);
			}
		}

		/// <summary>
		/// Creates the element that draws one bar.
		/// </summary>
		/// <param name="bounds">Target rectangle of the bar.</param>
		/// <param name="dir">Direction of the bar.</param>
		/// <param name="style">Style of the series.</param>
		/// <returns>Bar element.</returns>
		protected virtual ChartItem CreateElement(RectangleF bounds, Direction dir, ElementStyle style)
		{
			// style is cast to WallStyle without a null check. Down bars use FloorBackdrop and Up
			// bars use WallBackdrop. A missing backdrop falls back to the default colour for the
			// direction and is not fitted to the bar.
			var wallStyle = style as WallStyle;
			var backdrop = dir == Direction.Down ? wallStyle.FloorBackdrop : wallStyle.WallBackdrop;
			if (backdrop == null)
			{
				backdrop = CreateBackdrop(dir);
			}
			else if (bounds.Height > 0)
			{
				// The style backdrop is cloned before InvertedY and FitToRectangle change it, so
				// the shared series style keeps its settings; with a height of zero or less the
				// style backdrop is passed on as it is.
				backdrop = backdrop.Clone() as Backdrop;
				backdrop.InvertedY = true;
				backdrop.FitToRectangle(bounds);
			}

			return new RectanglePolygon(wallStyle.BaseLine, backdrop, bounds);
		}

		/// <summary>
		/// Creates default backdrop for direction.
		/// </summary>
		/// <param name="dir">Direction of the bar.</param>
		/// <returns>Default backdrop.</returns>
		protected static Backdrop CreateBackdrop(Direction dir)
		{
			// Default fills: blue for Up and any other non-Down direction, coral for Down.
			return dir != Direction.Down
				? new Backdrop(Color.Blue)
				: new Backdrop(Color.Coral);
		}
		#endregion Custom Attributes Applying

		#region Custom Legend Support
		public override LegendEntryBase[] CreateLegendEntries(DataSeries series)
		{
			var style = series.Style as WallStyle;
			// Builds two bar markers, the rising one from WallBackdrop and the falling one from
			// FloorBackdrop, each using the same default colour as the drawn bars when unset,
			// labelled with the series name.
			return CreateMarkers(StdLegendMarkers.Bar, style.BaseLine, new BackdropElement(style.WallBackdrop ?? CreateBackdrop(Direction.Up)), StdLegendMarkers.Bar, style.BaseLine, new BackdropElement(style.FloorBackdrop ?? CreateBackdrop(Direction.Down)), LegendRendererBase.GetSeriesName(series));
		}
		#endregion Custom Legend Support
	}

	/// <summary>
	/// Draws custom attribute based floating bars.
	/// </summary>
	internal sealed class BarLayout: BarLayoutBase
	{
		public BarLayout(ChartLayer layer): base(layer, true)
		{
		}

		/// <summary>
		/// Unlike the base version, the style backdrop is used directly, without cloning or
		/// fitting, and the bar is drawn as a BarElement box.
		/// </summary>
		protected override ChartItem CreateElement(RectangleF bounds, Direction dir, ElementStyle style)
		{
			var wallStyle = style as WallStyle;
			var backdrop = (dir == Direction.Down ? wallStyle.FloorBackdrop : wallStyle.WallBackdrop) ?? CreateBackdrop(dir);

			return new BarElement(wallStyle.BaseLine, backdrop, bounds);
		}

		/// <summary>
		/// Element that draws a bar as a box.
		/// </summary>
		private class BarElement: ChartItem, MarkerLegendBase.IPositioned
		{
			/// <summary>
			/// Lets the legend base read the bar centre through its IPositioned interface.
			/// </summary>
			PointF MarkerLegendBase.IPositioned.Position => Center;
			private readonly ChartItem shape;
			private readonly PointF center;

			public PointF Center => center;

			/// <summary>
			/// Initializes the bar element.
			/// </summary>
			/// <param name="outline">Line.</param>
			/// <param name="backdrop">Backdrop.</param>
			/// <param name="rectangleF">Bounds.</param>
			public BarElement(Line outline, Backdrop backdrop, RectangleF rectangleF)
			{
				// The side-face shape gets a depth equal to the bar width and an offset of half
				// that width; center is the middle of the rectangle.
				var sideFace = new SideFaceRenderer(outline, backdrop, rectangleF);
				sideFace.Depth = rectangleF.Width;
				sideFace.Offset = rectangleF.Width / 2;
				shape = sideFace;
				center = new PointF(rectangleF.X + rectangleF.Width / 2, rectangleF.Y + rectangleF.Height / 2);
			}

			/// <summary>
			/// Draws the bar.
			/// </summary>
			/// <param name="renderer">Renderer.</param>
			protected override void Render(ChartRendererBase renderer)
			{
				renderer.AddItem(shape);
			}
		}
	}

	internal sealed class BarLegendLayout: ClusteredSeriesBase
	{
		public BarLegendLayout(ChartLayer layer): base(layer)
		{}

		#region Custom Legend Support
		/// <inheritdoc/>
		public override LegendEntryBase[] CreateLegendEntries(DataSeries series)
		{
			// Only the legend differs here: entries use the line marker.
			return GetEntries(series, StdLegendMarkers.Line);
		}
		#endregion Custom Legend Support
	}

	/// <summary>
	/// Draws stacked areas.
	/// </summary>
	internal class AreaSeriesBase2: SeriesDataProcessor
	{
		public AreaSeriesBase2(ChartLayer layer): base(layer, false)
		{
		}

		protected AreaSeriesBase2(ChartLayer layer, bool customAttributes): base(layer, customAttributes)
		{
		}

		#region Drawing Techniques
		/// <summary>
		/// Stacks series on top of each other: each series adds its values to running sums, and its
		/// filled polygon lies between the previous stack top, or the zero baseline for the first
		/// series, and the new top.
		/// </summary>
		protected override void ComputeLayout(ChartRendererBase renderer, double[,] values, ref SeriesPointBuffer buffer)
		{
			var axis = Context.SourceSpace as FormattedAxis;
			var scale = Context.TargetSpace as LogarithmicScale;

			int first;
			int last;
			axis.GetLabelRange(out first, out last);

			// Screen position of value 0, used to close the first series polygon.
			var baseY = scale.ValueToPosition(0);

			float[] positions = new float[PointCount];
			double[] sums = new double[PointCount];

			for (int index = 0; index < PointCount; ++index)
			{
				sums[index] = 0.0;

				float start, end;
				axis.GetLabelSize(index + first, out start, out end);
				// Each point sits at the middle of its label span, starting at label first.
				positions[index] = (start + end) / 2;
			}

			int seriesIndex = 0;

			DataSeries previous = null;
			foreach (DataSeries series in __n8cd7613cbba05ca501511efb())
			{
				// Series that have a mouse handler reset the viewport before drawing so the
				// handler is tied to this series' output.
				if (series.MouseHandler != null)
					renderer.ResetViewport();

				// The first series closes on the zero baseline, which takes PointCount + 2 vertices.
				// Later series close on the previous stack top, which takes PointCount * 2 vertices.
				var points = new PointF[previous == null ? PointCount + 2 : PointCount * 2];
				int count = 0;
				// The first series starts with two baseline vertices, right then left. Later
				// series instead trace the previous stack top from right to left, so the new top
				// added left to right closes the outline.
				if (previous == null)
				{
					points[count++] = new PointF(positions[PointCount - 1], baseY);
					points[count++] = new PointF(positions[0], baseY);
				}
				else for (int index = PointCount; --index >= 0; )
					points[count++] = new PointF(positions[index], scale.ValueToPosition(sums[index]));

				// Sums must be updated after the previous top has been read and before the new top
				// is built; swapping these steps would collapse each band to zero height.
				for (int index = 0; index < PointCount; ++index) {
					sums[index] += values[seriesIndex, index];
				}

				for (int index = 0; index < PointCount; ++index) {
					var point = new PointF(positions[index], scale.ValueToPosition(sums[index]));
					points[count++] = point;
					buffer.SetPoint(seriesIndex, index, point);
				}

				var style = series.Style as BorderStyle2;
				if (style != null && style.Fill != null)
				{
					// Finds the vertical extent of the polygon, plus the index of the vertex with
					// the largest Y, for the backdrop bounds.
					float top = float.MaxValue;
					float bottom = float.MinValue;
					int lowest = -1;
					for (int index = points.Length; --index >= 0; )
					{
						top = Math.Min(top, points[index].Y);
						if (bottom < points[index].Y)
						{
							bottom = points[index].Y;
							lowest = index;
						}
					}

					// Rotates the vertices so the fill polygon starts at that lowest-on-screen
					// vertex while keeping their cyclic order.
					var shifted = new PointF[points.Length];
					for (int index = 0; index < points.Length; ++index)
						shifted[index] = points[(index + lowest) % points.Length];

					// The backdrop is fitted to a box spanning the first to last point
					// horizontally and the polygon's vertical extent.
					var bounds = new RectangleF(positions[0], top, positions[PointCount - 1] - positions[0], bottom - top);
					var backdrop = style.Fill.Backdrop;
					if (backdrop != null)
					{
						backdrop.InvertedY = true;
						backdrop.FitToRectangle(bounds);
						renderer.FillBackdrop(backdrop, shifted);
					}
				}

				// The border uses the unrotated vertex order.
				if (style != null && style.BorderLine != null)
					renderer.StrokePolyline(style.BorderLine, points, true);

				if (series.MouseHandler != null)
					renderer.DrawWithHandler(series.MouseHandler, new GrapeCity.QuaveRen.Chart.Graphics.DrawParams(-1, axis));

				previous = series;
				++seriesIndex;
			}
		}
		#endregion Drawing Techniques

		#region Custom Legend Support
		/// <inheritdoc/>
		public override LegendEntryBase[] CreateLegendEntries(DataSeries series)
		{
			return GetEntries(series, StdLegendMarkers.Area);
		}
		#endregion Custom Legend Support
	}

	/// <summary>
	/// Draws stacked areas.
	/// </summary>
	internal sealed class AreaSeries: AreaSeriesBase2
	{
		public AreaSeries(ChartLayer layer): base(layer, true)
		{}
	}

	/// <summary>
	/// Draws stacked three-dimensional columns.
	/// </summary>
	internal class ColumnSeriesBase: AreaSeriesBase2
	{
		public ColumnSeriesBase(ChartLayer layer): base(layer, false)
		{
		}

		protected ColumnSeriesBase(ChartLayer layer, bool customAttributes): base(layer, customAttributes)
		{
		}

		/// <summary>
		/// Builds the stacked columns as a band between each pair of adjacent points, extruded to a
		/// depth, then draws back faces, sorted segments and front faces in an order chosen from
		/// what the renderer can see.
		/// </summary>
		protected override void ComputeLayout(ChartRendererBase renderer, double[,] values, ref SeriesPointBuffer buffer)
		{
			var axis = Context.SourceSpace as FormattedAxis;
			var scale = Context.TargetSpace as LogarithmicScale;

			int first;
			int count;
			axis.GetLabelRange(out first, out count);

			float[] positions = new float[count];
			for (int index = 0; index < count; ++index)
			{
				float start, end;
				axis.GetLabelSize(index + first, out start, out end);
				positions[index] = (start + end) / 2;
			}

			// Extrusion depth is the smaller of the first series' Blur value and RenderScale *
			// RenderOrigin.
			float depth = Math.Min((Context.DataView[0].Style as ShadowStyle).Blur, Context.RenderScale * Context.RenderOrigin);
			var segments = new ArrayList();

			int seriesCount = values.GetLength(0);
			
			// stacks[point] holds seriesCount + 1 positions: the zero baseline followed by the
			// running totals. For example, values 2 and 3 give positions of 0, 2 and 5.
			float[][] stacks = new float[count][];
			for (int index = 0; index < count; ++index)
			{
				stacks[index] = new float[seriesCount + 1];
			}

			for (int point = 0; point < count; ++point)
			{
				stacks[point][0] = scale.ValueToPosition(0);
				double total = 0;
				for (int seriesIndex = 0; seriesIndex < seriesCount; ++seriesIndex)
				{
					total += values[seriesIndex, point];
					stacks[point][seriesIndex + 1] = scale.ValueToPosition(total);
					buffer.SetPoint(seriesIndex, point, new PointF(positions[point], stacks[point][seriesIndex + 1]));
				}
				if (point != 0)
				{
					// Each segment joins the stacks of point - 1 and point. Only the segment at
					// point 1 shows the first end cap, and only the segment at the last point
					// shows the last one.
					var segment = new ColumnSegment(positions[point - 1], positions[point], stacks[point - 1], stacks[point], depth);
					if (point == 1) segment.ShowFirst = true;
					else if (point == count - 1) segment.ShowLast = true;
					segments.Add(segment);
				}
			}

			var basePoint = renderer.BasePoint;
			// Moves the base point by half the depth along azfc before the base frame is set from
			// the axis orientations.
			basePoint.azfc += depth / 2;
			renderer.SetPoints(basePoint, axis.Orientation, scale.Orientation);

			// Segments are sorted with their comparer before drawing, and are then painted in that
			// order.
			segments.Sort(new ColumnSegment.ColumnSegmentComparer(renderer));
			var firstEdge = renderer.FirstEdge;
			var secondEdge = renderer.SecondEdge;
			var normal = renderer.Normal;

			// Tests whether the front plane, and the back plane moved -depth along the normal,
			// face the viewer.
			bool frontVisible = renderer.ContainsTriangleAt(basePoint, firstEdge, secondEdge);
			bool backVisible = renderer.ContainsTriangleAt(basePoint + normal * -depth, firstEdge, secondEdge);

			// Across the two passes, the back face is always drawn before the segments. The front
			// face is drawn after them when it is visible, so it stays on top, and in pass 0
			// before them when it is hidden, so they cover it.
			int frontPass = frontVisible ? 1 : 0;
			int backPass = backVisible ? 0 : 1;

			var data = new ColumnData(positions, stacks);

			for (int pass = 0; pass < 2; ++pass)
			{
				if (pass == backPass)
				{
					renderer.SetPoints(basePoint + normal * -depth, firstEdge, secondEdge);
					DrawStacks(renderer, Context, data);
				}
				if (pass == 1)
				{
					renderer.SetPoints(basePoint, firstEdge, secondEdge);
					foreach (ColumnSegment segment in segments)
						segment.Draw(renderer, Context);
				}
				if (pass == frontPass)
				{
					renderer.SetPoints(basePoint, firstEdge, secondEdge);
					DrawStacks(renderer, Context, data);
				}
			}

			// Restores the base frame from the axis orientations after the drawing.
			renderer.SetPoints(basePoint, axis.Orientation, scale.Orientation);
		}

		/// <summary>
		/// Fills and strokes one flat polygon per series band in the current renderer frame.
		/// </summary>
		private void DrawStacks(ChartRendererBase renderer, ChartLayer layer, ColumnData data)
		{
			float[] heights = data.Heights;
			float[][] stacks = data.Stacks;
			int count = data.Count;
			int segmentCount = data.SegmentCount;

			var points = new PointF[2 * count];
			for (int segment = 0; segment < segmentCount; ++segment)
			{
				// The lower edge of the band is laid left to right and the upper edge right to
				// left into the same array, which gives a 2 * count outline; X comes from the
				// point positions held as Heights.
				for (int index = 0; index < count; ++index)
				{
					points[index].X = heights[index];
					points[index].Y = stacks[index][segment];
					points[2 * count - 1 - index].X = heights[index];
					points[2 * count - 1 - index].Y = stacks[index][segment + 1];
				}

				// Bands whose series style is not a ShadowStyle are skipped; the border is read by
				// casting that style to BorderStyle2.
				var style = layer.DataView[segment].Style as ShadowStyle;
				if (style != null)
				{
					renderer.FillBackdrop(style.Fill.Backdrop, points);
					renderer.StrokePolyline(((BorderStyle2)style).BorderLine, points, true);
				}
			}
		}

		/// <summary>
		/// One flat rectangular face in 3D space, given by an origin, a unit direction, a second
		/// direction and two extents, which can be ordered against other faces for painting.
		/// </summary>
		private sealed class SideFace
		{
			private OrientationKind origin;
			private OrientationKind direction;
			private OrientationKind side;
			private OrientationKind normal;
			private float length;
			private float depth;
			private ShadowStyle style;
			private OrientationKind[] corners;
			private OrientationKind midpoint;

			public OrientationKind[] Corners => corners;
			public OrientationKind Midpoint => midpoint;

			public SideFace(OrientationKind start, OrientationKind along, OrientationKind across, float size, float extent, ShadowStyle faceStyle)
			{
				origin = start;
				direction = along;
				side = across;
				// normal is along ^ across, and SideSign tests points against it.
				normal = along ^ across;
				length = size;
				depth = extent;
				style = faceStyle;
				// Corners are the origin, the far diagonal corner, the end along the edge and the
				// end across it.
				corners = new OrientationKind[4];
				corners[0] = origin;
				corners[1] = origin + along * size + across * extent;
				corners[2] = origin + along * size;
				corners[3] = origin + across * extent;

				// The midpoint of the diagonal from corner 0 to corner 1 is the centre of the
				// face, and it serves as the comparer's final tie-break.
				midpoint = (corners[0] + corners[1]) * .5f;
			}

			/// <summary>
			/// Returns -1, 0 or 1 from normal * (position - origin); the comparer uses it to place
			/// the viewer and other faces relative to this face.
			/// </summary>
			public int SideSign(OrientationKind position)
			{
				return Math.Sign(normal * (-origin + position));
			}

			/// <summary>
			/// Fills the face as a length by depth rectangle in its own frame; StateScope restores
			/// the renderer frame that SetPoints changes.
			/// </summary>
			public void Draw(ChartRendererBase renderer)
			{
				var points = new PointF[4];
				points[0] = new PointF(0, 0);
				points[1] = new PointF(length, 0);
				points[2] = new PointF(length, depth);
				points[3] = new PointF(0, depth);

				using (new ChartRendererBase.StateScope(renderer))
				{
					renderer.SetPoints(origin, direction, side);
					renderer.FillBackdrop(style.Fill.Backdrop, points);
				}
			}
			
			/// <summary>
			/// Orders faces for painting relative to the viewer position taken at construction.
			/// </summary>
			internal sealed class SideFaceComparer: System.Collections.IComparer
			{
				private OrientationKind position;
				public SideFaceComparer(ChartRendererBase renderer)
				{
					position = renderer.GetPosition();
				}
				public int Compare(object x, object y)
				{
					if (x == y)
						return 0;
					var first = (SideFace) x;
					var second = (SideFace) y;

					int firstSign = first.SideSign(position);
					int secondSign = second.SideSign(position);

					var secondCorners = second.Corners;
					var firstCorners = first.Corners;

					// Two faces with identical corners but seen from opposite sides put the one
					// with a non-negative sign first.
					bool same = true;
					for (int index = 0; index < firstCorners.Length & same; ++index)
						same = firstCorners[index] == secondCorners[index];
					if (same && firstSign != secondSign)
						return firstSign >= 0 ? -1 : 1;

					// Finds the first corner of each face that lies off the other face, recording
					// on which side it lies.
					int firstSide = 0;
					int secondSide = 0;
					for (int index = 0; index < secondCorners.Length; ++index)
					{
						firstSide = first.SideSign(secondCorners[index]);
						if (firstSide != 0) break;
					}
					for (int index = 0; index < secondCorners.Length; ++index)
					{
						secondSide = second.SideSign(firstCorners[index]);
						if (secondSide != 0) break;
					}

					// A face is ordered first when the viewer and the other face lie on the same
					// side of it. When the two faces disagree, firstOrder decides; otherwise azfb
					// of the midpoints decides.
					int firstOrder = firstSign == firstSide ? -1 : 1;
					int secondOrder = secondSign == secondSide ? -1 : 1;
					if ((firstOrder + secondOrder) == 0) return firstOrder;

					return Math.Sign(first.Midpoint.azfb - second.Midpoint.azfb);
				}
			}
		}

		/// <summary>
		/// One column band between two adjacent points. It draws the top and bottom side faces of
		/// every series band, plus the end caps it was asked to show.
		/// </summary>
		private sealed class ColumnSegment
		{
			private float start;
			private float end;
			private int count;
			private float[] startHeights;
			private float[] endHeights;
			private float depth;
			private PointF center;
			private bool showFirst;
			private bool showLast;

			public PointF Center => center;

			public bool ShowFirst { set { showFirst = value; } }
			public bool ShowLast { set { showLast = value; } }

			public ColumnSegment(float beg, float lim, float[] arr, float[] obj, float wdt)
			{
				start = beg;
				end = lim;
				// Both height arrays are copied, so later changes to the caller's stacks do not
				// affect the segment.
				count = arr.Length;
				startHeights = new float[count];
				endHeights = new float[count];
				arr.CopyTo(startHeights, 0);
				obj.CopyTo(endHeights, 0);
				depth = wdt;

				// Center is midway between start and end horizontally, and between the baseline
				// and the stack top at start vertically; the segment comparer uses its X.
				center = new PointF((start + end) * .5f, (startHeights[count - 1] + startHeights[0]) * .5f);
			}

			/// <summary>
			/// Must run with the base frame set, since it reads BasePoint, the edges and the normal
			/// from the renderer.
			/// </summary>
			public void Draw(ChartRendererBase renderer, ChartLayer layer)
			{
				var basePoint = renderer.BasePoint;
				var firstEdge = renderer.FirstEdge;
				var secondEdge = renderer.SecondEdge;
				var normal = renderer.Normal;

				var faces = new ArrayList();

				for (int index = 0; index < count - 1; ++index)
				{
					var style = layer.DataView[index].Style as ShadowStyle;

					// The lower edge of band index runs from start to end and is extruded -depth
					// along normal.
					var origin = basePoint + firstEdge * start + secondEdge * startHeights[index] + normal * basePoint.azfc;
					var direction = firstEdge * (end - start) + secondEdge * (endHeights[index] - startHeights[index]);
					var length = direction.azfd;
					direction = direction / length;
					faces.Add(new SideFace(origin, direction, normal, length, -depth, style));

					// The upper edge of band index, one stack level up, is extruded depth along
					// -normal.
					origin = basePoint + firstEdge * start + secondEdge * startHeights[index + 1] + normal * basePoint.azfc;
					direction = firstEdge * (end - start) + secondEdge * (endHeights[index + 1] - startHeights[index + 1]);
					length = direction.azfd;
					direction = direction / length;
					faces.Add(new SideFace(origin, direction, -normal, length, depth, style));
				}

				faces.Sort(new SideFace.SideFaceComparer(renderer));
				
				using (new ChartRendererBase.StateScope(renderer))
				{
					// Each end cap is drawn in pass 1, after the side faces, when its plane faces
					// the viewer, and in pass 0, before them, when it does not.
					int firstPass = renderer.ContainsTriangleAt(basePoint + firstEdge * start, normal, secondEdge) ? 1 : 0;
					int lastPass = renderer.ContainsTriangleAt(basePoint + firstEdge * end, -normal, secondEdge) ? 1 : 0;
					// Bands are visited bottom-up when the bottom face is seen, and top-down
					// otherwise, so that nearer caps are painted later.
					bool upward = renderer.ContainsTriangleAt(basePoint + firstEdge * start + secondEdge * startHeights[0], firstEdge, - normal);
					int from = upward ? 0 : count - 2;
					int to = upward ? count - 1 : -1;
					int step = upward ? 1 : -1;

					// The side faces are drawn once, at the end of pass 0, between the hidden and
					// the visible caps.
					for (int pass = 0; pass < 2; ++pass)
					{
						for (int index = from; index != to; index += step)
						{
							var style = (ShadowStyle) layer.DataView[index].Style;
							if (showFirst && pass == firstPass)
							{
								var points = new PointF[4];
								points[0] = new PointF(0, startHeights[index]);
								points[1] = new PointF(depth, startHeights[index]);
								points[2] = new PointF(depth, startHeights[index + 1]);
								points[3] = new PointF(0, startHeights[index + 1]);

								// The first cap sits at start, shifted -depth along the normal,
								// with local X running along the normal over the depth and local Y
								// using the stack positions.
								renderer.SetPoints(basePoint + firstEdge * start + normal * -depth, normal, secondEdge);
								renderer.FillBackdrop(style.Fill.Backdrop, points);
								renderer.StrokePolylineFull(((BorderStyle2)style).BorderLine, points, true, false);
							}

							if (showLast && pass == lastPass)
							{
								var points = new PointF[4];
								points[0] = new PointF(0, endHeights[index]);
								points[1] = new PointF(depth, endHeights[index]);
								points[2] = new PointF(depth, endHeights[index + 1]);
								points[3] = new PointF(0, endHeights[index + 1]);

								// The last cap sits at end, with local X running along -normal.
								renderer.SetPoints(basePoint + firstEdge * end, -normal, secondEdge);
								renderer.FillBackdrop(style.Fill.Backdrop, points);
								renderer.StrokePolylineFull(((BorderStyle2)style).BorderLine, points, true, false);
							}
						}
						if (pass == 0)
						{
							renderer.SetPoints(basePoint, firstEdge, secondEdge);
							foreach (SideFace face in faces)
								face.Draw(renderer);
						}
					}
				}
			}

			/// <summary>
			/// Sorts segments so those farther from the viewer along azfa come first and are
			/// painted first.
			/// </summary>
			internal sealed class ColumnSegmentComparer: System.Collections.IComparer
			{
				private readonly OrientationKind position;

				public ColumnSegmentComparer(ChartRendererBase renderer)
				{
					position = renderer.GetPosition();
					// For a mirrored renderer, azfa and azfb of the viewer position are swapped
					// before distances are measured.
					if (renderer.IsMirrored)
					{
						var swap = position.azfa;
						position.azfa = position.azfb;
						position.azfb = swap;
					}
				}
				public int Compare(object x, object y)
				{
					if (x == y)
						return 0;

					// distance
					var first = (ColumnSegment) x;
					float firstDistance = Math.Abs(position.azfa - first.Center.X);
					var second = (ColumnSegment) y;
					float secondDistance = Math.Abs(position.azfa - second.Center.X);

					// Example: distances of 10 and 4 return -1, so the farther segment comes
					// first.
					return Math.Sign(secondDistance - firstDistance);
				}
			}
		}

		/// <summary>
		/// Keeps the point positions and stack tables together for DrawStacks.
		/// </summary>
		private sealed class ColumnData
		{
			private float[] heights;
			private float[][] stacks;

			public ColumnData(float[] positions, float[][] values)
			{
				heights = positions;
				stacks = values;
			}

			public int Count => heights == null ? 0 : heights.Length;
			/// <summary>
			/// SegmentCount is the number of series bands, one less than the entries per stack, and
			/// 0 when there are no points.
			/// </summary>
			public int SegmentCount => stacks.Length == 0 ? 0 : stacks[0].Length - 1;
			public float[] Heights => heights;
			public float[][] Stacks => stacks;
		}
	}

	/// <summary>
	/// Draws stacked three-dimensional columns.
	/// </summary>
	internal sealed class ColumnSeries: ColumnSeriesBase
	{
		public ColumnSeries(ChartLayer layer): base(layer, true)
		{}
	}

	/// <summary>
	/// Draws traditional bars.
	/// </summary>
	internal class ClusteredColumnSeriesBase: SeriesDataProcessor, IScalable
	{
		/// <summary>
		/// The IScalable scale is the gap percentage, so setting it goes through the non-negative
		/// clamp.
		/// </summary>
		float IScalable.Scale { get => GapPercent; set => GapPercent = value; }
		private float gapPercent = 100f;

		public ClusteredColumnSeriesBase(ChartLayer layer): base(layer, false)
		{
		}

		protected ClusteredColumnSeriesBase(ChartLayer layer, bool customAttributes): base(layer, customAttributes)
		{
		}

		#region Drawing Techniques
		protected sealed override void ComputeLayout(ChartRendererBase renderer, double[,] values, ref SeriesPointBuffer buffer)
		{
			var axis = Context.SourceSpace as FormattedAxis;
			var scale = Context.TargetSpace as LogarithmicScale;

			int first, count;
			axis.GetLabelRange(out first, out count);
			
			// Each label slot holds a bar plus a gap of GapPercent of a bar. Example: length 600,
			// count 5 and GapPercent 100 give barWidth 60 and gap 60.
			float barWidth = axis.Length / (count * (GapPercent / 100 + 1));
			float gap = GapPercent / 100 * barWidth;
			var bounds = new RectangleF(0, 0, barWidth, 0);
			
			bounds.X = axis.ValueToPosition(axis.ScaleMin + 0.5) - barWidth / 2;

			var seriesList = __n8cd7613cbba05ca501511efb();
			var outlines = new System.Collections.Generic.List<System.Collections.Generic.List<PointF>>();

			int point;
			var entries = new ArrayList(PointCount * Context.DataView.Count);
			PolylineRenderer line;
			for (point = 0; point < PointCount; ++point)
			{
				// Positive and negative values are stacked apart per point, upward from zero and
				// downward from zero. For example, 3, -2 and 4 give bars 0..3, 0..-2 and 3..7.
				double positive = 0;
				double negative = 0;
				bounds.Y = scale.ValueToPosition(positive);

				int seriesIndex = 0;
				foreach (DataSeries series in seriesList)
				{
					if (outlines.Count < seriesIndex + 1)
						outlines.Add(new System.Collections.Generic.List<PointF>());

					double value = values[seriesIndex, point];
					// A zero value takes the positive branch with zero height, so it gets no bar
					// and no buffered point.
					if (value >= 0)
					{
						bounds.Y = scale.ValueToPosition(positive);
						positive += value;
						bounds.Height = scale.ValueToPosition(positive) - bounds.Y;
					}
					else if (value < 0)
					{
						bounds.Y = scale.ValueToPosition(negative);
						negative += value;
						bounds.Height = scale.ValueToPosition(negative) - bounds.Y;
					}

					int index = FirstIndex + point;
					float start, end;
					axis.GetLabelSize(index, out start, out end);
					bounds.X = (start + end) / 2 - barWidth / 2;

					PointF center = new PointF();

					if (value != 0)
					{
						// The buffered point is the bar's Bottom, taken before negative heights
						// are flipped, so it marks the stacked end of this value.
						buffer.SetPoint(seriesIndex, point, new PointF((start + end) / 2, bounds.Bottom));
						// Flips a negative-height rectangle so Y is its top and Height is positive
						// before it is used for centring and fitting.
						if (bounds.Height < 0)
						{
							bounds.Y = bounds.Bottom;
							bounds.Height = -bounds.Height;
						}
						var style = series.Presentation[index].bacr as BorderStyle2;
						center = new PointF((bounds.Left + bounds.Right) / 2, (bounds.Top + bounds.Bottom) / 2);
						
						var item = CreateBarElement(renderer, bounds, style);
						if (item != null)
						{
							entries.Add(new SpikeEntry(item, series, index, center));
						}
					}

					// Records the bar's horizontal extent at its lower edge for positive values
					// and at Y for others; these are two outline points per data point.
					float offset = value > 0 ? bounds.Height : 0;
					outlines[seriesIndex].Add(new PointF(bounds.Location.X, bounds.Location.Y + offset));
					outlines[seriesIndex].Add(new PointF(bounds.Location.X + bounds.Width, bounds.Location.Y + offset));

					// From the second point on, a base-line connector joins the left corner of
					// this bar to the right corner of the previous bar in the same series.
					if (point > 0)
					{
						line = new PolylineRenderer(Context.BaseLine, new PointF[] { outlines[seriesIndex][2 * point], outlines[seriesIndex][2 * point - 1] });
						entries.Add(new SpikeEntry(line, series, point, center));
					}

					++seriesIndex;
				}

				bounds.Offset(gap + barWidth, 0);
			}
			bool reversed = axis.Direction != AxisDirection.Y;
			// All bars and connectors are sorted by viewer position, with the order reversed
			// unless the axis direction is Y, before being added to the renderer.
			entries.Sort(new SpikeEntry.PositionComparer(renderer.GetPosition(), reversed));
			foreach (SpikeEntry entry in entries)
				using (new ChartExtensions.DrawScope(entry.Series.MouseHandler, renderer, entry.PointIndex))
					renderer.AddItem(entry.Shape);
		}

		/// <summary>
		/// Returns null when there is no style or nothing to draw, and the caller then adds no
		/// entry.
		/// </summary>
		protected virtual ChartItem CreateBarElement(ChartRendererBase renderer, RectangleF bounds, BorderStyle2 style)
		{
			if (style == null)
				return null;
			Backdrop backdrop = null;
			Line outline = null;
			// Outlines appear only on bars at least 4 units wide, so thin bars are drawn filled
			// only.
			if (bounds.Width >= 4)
				if (style.Stroke != null)
					outline = style.Stroke;
			if (style.Fill != null && bounds.Height > 0)
			{
				// The fill backdrop is cloned before InvertedY and fitting change it; a
				// zero-height bar gets no fill.
				backdrop = style.Fill.Backdrop.Clone() as Backdrop;
				backdrop.InvertedY = true;
				backdrop.FitToRectangle(bounds);
			}
			if (backdrop != null || outline != null)
				return new RectanglePolygon(outline, backdrop, bounds.X, bounds.Y, bounds.Width, bounds.Height);
			return null;
		}
		#endregion Drawing Techniques

		#region Custom Legend Support
		/// <inheritdoc/>
		public override LegendEntryBase[] CreateLegendEntries(DataSeries series)
		{
			return GetEntries(series, StdLegendMarkers.Bar);
		}
		#endregion Custom Legend Support

		#region Properties
		public float GapPercent
		{
			get { return gapPercent; }
			// Negative gaps are clamped to 0, which gives bars that touch.
			set { gapPercent = Math.Max(0, value); }
		}
		#endregion Properties
	}

	/// <summary>
	/// Draws custom attribute-based bars.
	/// </summary>
	internal sealed class ClusteredColumnSeries: ClusteredColumnSeriesBase
	{
		public ClusteredColumnSeries(ChartLayer layer): base(layer, true)
		{
		}
	}
}
