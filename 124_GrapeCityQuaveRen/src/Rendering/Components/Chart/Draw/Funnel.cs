/*
 * Lays out and draws funnel charts: Funnel draws flat polygons, and Funnel3D replaces each segment
 * with a pyramid, cone, prism, cylinder or neck shape. DrawSeriesView reads the series style and
 * picks one of two layouts. Y-is-height stacks one segment per point, with a height proportional
 * to its value and a width that follows a funnel outline narrowing to a neck. Y-is-width draws one
 * equal-height segment per pair of adjacent points, with edge widths proportional to the two
 * values. Each layout collects segments and label shapes, passes the segments to
 * SortFunnelSegment, draws them, and then draws the labels. The layout pass writes neckWidthAbs
 * and neckHeightAbs, which segments read back when drawn, so drawing must follow layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	using Pyramid3D = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Pyramid3D;
	internal class Funnel : FunnelPyramidBase
	{
		/// <summary>
		/// Gap in device units between a segment's edge and the start of its outside-label callout
		/// line.
		/// </summary>
		private const float GAP_TICKLEN = 3f;

		/// <summary>
		/// Neck size shared with segments through NeckWidth and NeckHeight; it holds layout units
		/// during the loop and device units once drawing starts.
		/// </summary>
		private float neckWidthAbs;
		private float neckHeightAbs;
		protected float NeckWidth
		{
			get { return neckWidthAbs; }
		}
		protected float NeckHeight
		{
			get { return neckHeightAbs; }
		}

		protected override void DrawSeriesView(DrawingDevice device, ChartLayer chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView sv)
		{
			// A missing style, or a style that is not SeriesStyleFunnelPyramid, falls back to the
			// Y-is-height layout.
			if (((sv.Style as SeriesStyleFunnelPyramid)?.FunnelStyle ?? FunnelStyle.YIsHeight) == FunnelStyle.YIsHeight)
			{
				DrawSeriesViewYIsHeight(device, chartLayer, center, layerWidth, layerHeight, sv);
			}
			else
			{
				DrawSeriesViewYIsWidth(device, chartLayer, center, layerWidth, layerHeight, sv);
			}
		}

		protected void DrawSeriesViewYIsHeight(DrawingDevice device, ChartLayer chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView sv)
		{
			double m;
			IList<double> valuesY = PrepareData(sv, out m);

			int count = valuesY.Count;
			// Nothing is drawn without values or with a non-positive m; the check also keeps the
			// division by m in unitFactorY valid.
			if (count <= 0 || m <= 0)
			{
				return;
			}

			// A series with neither a series style nor per-point styles draws nothing.
			if (sv.Style == null && !sv.Point.HasPerPointStyles)
			{
				return;
			}

			SeriesStyleFunnelPyramid style = sv.Style as SeriesStyleFunnelPyramid;
			float gapFactor = CalcGapFactor(count, style);

			float neckWidth = 0;
			float neckHeight = 0;
			if (style != null)
			{
				// Style values are percentages capped at 50 and turned into fractions, so 30 gives
				// 0.3 and 80 gives 0.5; width is a fraction of the layer width, height a fraction
				// of m.
				neckWidth = Math.Min(style.NeckWidth, 50) / 100;
				neckHeight = Math.Min(style.NeckHeight, 50) / 100;
			}

			ArrayList funnelSegments = new ArrayList(count);
			ArrayList labels = new ArrayList();

			// Widths are normalized so 1 spans layerWidth, while heights stay in data units, with
			// m spanning layerHeight.
			float unit = 1;
			float absMax = (float)m;
			float unitFactorX = layerWidth / unit;
			float unitFactorY = layerHeight / absMax;
			neckWidthAbs = neckWidth * unit;
			neckHeightAbs = neckHeight * absMax;

			float top = 0;
			for (int i = 0; i < count; i++)
			{
				// Points are placed in reverse order, so the last point gets offset 0 and the
				// first point the largest offset.
				int k = count - i - 1;
				double v = valuesY[k];
				// Empty or non-positive points take no space, so the next segment closes up
				// against the previous one.
				if (sv.Series.IsEmpty(k) || v <= 0)
				{
					continue;
				}

				// Each value is shrunk to leave room for the gaps; with 5 points and gapFactor
				// 0.02 every height becomes v * 0.92.
				float height = (float) v * (1 - (count - 1) * gapFactor);

				// ew is the outline width at offset top + height: the neck width up to
				// neckHeightAbs, then growing linearly to 1 at absMax. With m 100, neck height 20,
				// neck width 0.2 and a segment from 40 to 70, ew = 50 * 0.8 / 80 + 0.2 = 0.7. The
				// 50% cap keeps absMax - neckHeightAbs positive.
				float ew = top + height <= neckHeightAbs ? 0 : (top + height - neckHeightAbs) * (unit - neckWidthAbs) / (absMax - neckHeightAbs);
				ew += neckWidthAbs;
				// eb is the outline width at offset top divided by ew; in the example the width at
				// 40 is 0.4, so eb is about 0.571.
				float eb = ((top <= neckHeightAbs ? 0 : (top - neckHeightAbs) * (unit - neckWidthAbs) / (absMax - neckHeightAbs))
							+ neckWidthAbs) / ew;

				// The rectangle is centered on center.X, with width ew * layerWidth, and is offset
				// (1 - ew) / 2 of the layer width from the left edge.
				RectangleF layerBounds = new RectangleF(center.X - layerWidth / 2 + unitFactorX * (unit - ew) / 2,
					center.Y + unitFactorY * top, unitFactorX * ew, unitFactorY * height);

				// The segment edge at bounds.Y gets width fraction eb, and the opposite edge gets
				// the full rectangle width.
				Shape funnelSegment = CreateFunnelSegment(layerBounds, 1, eb, k, sv);
				if (funnelSegment != null)
				{
					funnelSegments.Add(funnelSegment);
				}

				// draw labels
				if (sv.Marker != null
					&& sv.Marker.Label != null
					&& sv.Marker.Label.Format.Length > 0)
				{
					// Labels are built only when the series marker has a label with a non-empty
					// format.
					labels.AddRange(GetLabelShapeYIsHeight(center, layerBounds, eb, layerWidth, sv, style, k, chartLayer));
				}

				// The next segment starts after this height plus one gap of m * gapFactor.
				top += height + (float) m * gapFactor;
			}

			// Neck size is converted to device units here, before any segment reads it while
			// drawing.
			neckWidthAbs *= unitFactorX;
			neckHeightAbs *= unitFactorY;

			// Sorting is a hook: the base does nothing, so draw order is layout order, and the 3D
			// subclass reorders by depth.
			SortFunnelSegment(funnelSegments, device);
			foreach (Shape funnelSegment in funnelSegments)
			{
				funnelSegment.Draw(device);
			}

			// draw labels
			if (labels.Count > 0)
			{
				// Labels are drawn after every segment so that they sit on top.
				device.Draw(labels);
			}
		}

		protected void DrawSeriesViewYIsWidth(DrawingDevice device, ChartLayer chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView sv)
		{
			double m;
			IList<double> valuesX = PrepareData(sv, out m);

			int count = valuesX.Count;
			// At least two points are needed, because each segment spans a pair; the check also
			// keeps the count - 1 divisors below nonzero.
			if (count <= 1 || m <= 0)
			{
				return;
			}

			if (sv.Style == null && !sv.Point.HasPerPointStyles)
			{
				return;
			}

			// The largest value becomes the width unit, so it spans the full layer width.
			double absMax = double.MinValue;
			for (int i = 0; i < count; i++)
			{
				absMax = Math.Max(absMax, valuesX[i]);
			}

			SeriesStyleFunnelPyramid style = sv.Style as SeriesStyleFunnelPyramid;
			float gapFactor = 0;
			if (style != null)
			{
				// The gap percent is capped at (100 - count) / (count - 1), which is integer
				// division; 5 points give a cap of 23.
				gapFactor = Math.Min(style.PointGapPct, (100 - count) / (count - 1)) / 100;
			}

			ArrayList segments = new ArrayList(count);
			ArrayList labels = new ArrayList();

			// Horizontally the largest value maps to layerWidth; vertically each of the count - 1
			// segments has a nominal height of 1.
			float unit = (float)absMax;
			float absMin = count - 1;
			float unitFactorX = layerWidth / unit;
			float unitFactorY = layerHeight / absMin;
			// This layout has no neck, so segments read zero neck size.
			neckWidthAbs = 0;
			neckHeightAbs = 0;

			float top = 0;
			for (int i = 0; i < count - 1; i++)
			{
				// k1 runs from count - 2 down to 0, and each segment joins point k1 to point k1 +
				// 1.
				int k1 = count - i - 2;
				int k2 = k1 + 1;
				double v1 = valuesX[k1];
				double v2 = valuesX[k2];

				// With 5 points and gapFactor 0.05, each segment is 0.85 vertical units high.
				float height = 1 - (count - 2) * gapFactor;
				float width = unit; // normalized width of slice, 1 is full width

				// Edge widths are fractions of the largest value; values 80 and 40 with a maximum
				// of 100 give 0.8 and 0.4.
				float tw = (float)(v1 / unit);
				float bw = (float)(v2 / unit);

				RectangleF layerBounds = new RectangleF(center.X - layerWidth / 2, center.Y + unitFactorY * top,
					unitFactorX * width, unitFactorY * height);

				// tw is the width at the edge bounds.Y + Height, where point k1 sits, and bw is
				// the width at bounds.Y, where point k2 sits.
				Shape funnelSegment = CreateFunnelSegment(layerBounds,
					 tw,
					 bw, 
					 k1, sv);
				if (funnelSegment != null)
				{
					segments.Add(funnelSegment);
				}

				if (sv.Marker != null
					&& sv.Marker.Label != null
					&& sv.Marker.Label.Format.Length > 0)
				{
					// Each segment labels point k1 at its lower edge; the last point is only ever
					// a k2, so it is labelled once, at bounds.Y, by the first segment.
					labels.AddRange(GetLabelShapeYIsWidth(center, layerBounds, tw, layerBounds.Height, layerWidth, sv, style, k1, chartLayer));
					if (k2 == count - 1)
						labels.AddRange(GetLabelShapeYIsWidth(center, layerBounds, bw, 0, layerWidth, sv, style, k2, chartLayer));
				}
				top += height + (count - 1) * gapFactor;
			}

			SortFunnelSegment(segments, device);
			foreach (Shape funnelSegment in segments)
			{
				funnelSegment.Draw(device);
			}

			// draw labels
			if (labels.Count > 0)
			{
				device.Draw(labels);
			}
		}

		protected ArrayList GetLabelShapeYIsHeight(PointF center, RectangleF bounds, float factor, float layerWidth, SeriesView sv, SeriesStyleFunnelPyramid pointStyle, int pointIndex, ChartLayer layer)
		{
			ArrayList result = new ArrayList();
			// A per-point marker overrides the series marker.
			Marker marker = sv.Point[pointIndex].Marker;
			if (marker == null)
			{
				marker = sv.Marker;
			}

			// create external line, if needed
			TextAnchor anchor;
			PointF textPoint;
			// pointStyle is read without a null check, so a label requires a
			// SeriesStyleFunnelPyramid style.
			if (pointStyle.OutsideLabels)
			{
				PointF[] linePoints = new PointF[2];
				if (pointStyle.OutsideLabelsPlacement == LabelsPlacement.Right)
				{
					// The flat segment's width at mid-height averages factor and 1, so its right
					// edge lies at X + Width * (3 + factor) / 4; with Width 100 and factor 0.5
					// that is X + 87.5, and the tick gap is added to it.
					linePoints[0] = new PointF(bounds.X + bounds.Width * (3 + factor) / 4 + GAP_TICKLEN,
						bounds.Y + bounds.Height / 2);
					linePoints[1] = new PointF(center.X + layerWidth / 2, linePoints[0].Y);
					anchor = TextAnchor.MiddleLeft;
					textPoint = linePoints[1];
				}
				else
				{
					// Mirror case: the left edge at mid-height lies at X + Width * (1 - factor) /
					// 4.
					linePoints[1] = new PointF(bounds.X + bounds.Width * (1 - factor) / 4 - GAP_TICKLEN,
						bounds.Y + bounds.Height / 2);
					linePoints[0] = new PointF(center.X - layerWidth / 2, linePoints[1].Y);
					anchor = TextAnchor.MiddleRight;
					textPoint = linePoints[0];
				}

				// The callout runs horizontally from the segment to the layer edge, and the text
				// is anchored at the layer-edge end.
				Polyline callOutLine = new Polyline(linePoints);
				if (pointStyle.CalloutLine == null)
				{
					// Without a configured callout line, the line takes the label font color.
					callOutLine.LineStyle = new Line(marker.Label.Font.Color);
				}
				else
				{
					callOutLine.LineStyle = pointStyle.CalloutLine;
				}

				result.Add(callOutLine);
			}
			else
			{
				// An inside label is centered on the layer's middle at the segment's mid-height.
				textPoint = new PointF(center.X, bounds.Y + bounds.Height / 2);
				anchor = TextAnchor.Center;
			}

			TextStyle textStyle = new TextStyle();
			textStyle.Anchor = anchor;
			textStyle.Color = marker.Label.Font.Color;
			textStyle.Font = marker.Label.Font.Font;
			textStyle.Angle = marker.Label.Font.Angle;
			// The Y-is-width label builder does not set external bounds.
			textStyle.ExternalBounds = StaticExtent;
			string text = layer.GetLabelText(sv, pointIndex, marker.Label.Format);
			Graphics.Shapes.Text label = new Graphics.Shapes.Text(textStyle, textPoint, text);
			label.BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop;
			label.BoundLineStyle = marker.Label.BorderLine;
			result.Add(label);

			return result;
		}

		protected ArrayList GetLabelShapeYIsWidth(PointF center, RectangleF bounds, float topFactor, float height, float layerWidth, SeriesView sv, SeriesStyleFunnelPyramid pointStyle, int pointIndex, ChartLayer layer)
		{
			ArrayList result = new ArrayList();
			Marker marker = sv.Point[pointIndex].Marker;
			if (marker == null)
			{
				marker = sv.Marker;
			}

			// create external line, if needed
			TextAnchor anchor;
			PointF textPoint;
			if (pointStyle.OutsideLabels)
			{
				PointF[] linePoints = new PointF[2];
				if (pointStyle.OutsideLabelsPlacement == LabelsPlacement.Right)
				{
					// Segments here span the full layer width centered on center.X, so an edge of
					// fraction topFactor reaches center.X plus half its width.
					linePoints[0] = new PointF(center.X + bounds.Width * topFactor / 2 + GAP_TICKLEN,
						bounds.Y + height);
					linePoints[1] = new PointF(center.X + layerWidth / 2, linePoints[0].Y);
					anchor = TextAnchor.MiddleLeft;
					textPoint = linePoints[1];
				}
				else
				{
					linePoints[1] = new PointF(center.X - bounds.Width * topFactor / 2 - GAP_TICKLEN,
						bounds.Y + height);
					linePoints[0] = new PointF(center.X - layerWidth / 2, linePoints[1].Y);
					anchor = TextAnchor.MiddleRight;
					textPoint = linePoints[0];
				}

				Polyline callOutLine = new Polyline(linePoints);
				if (pointStyle.CalloutLine == null)
				{
					callOutLine.LineStyle = new Line(marker.Label.Font.Color);
				}
				else
				{
					callOutLine.LineStyle = pointStyle.CalloutLine;
				}

				result.Add(callOutLine);
			}
			else
			{
				// An inside label is centered on the edge at bounds.Y + height, which is the edge
				// where the point's value applies.
				textPoint = new PointF(center.X, bounds.Y + height);
				anchor = TextAnchor.Center;
			}

			TextStyle textStyle = new TextStyle();
			textStyle.Anchor = anchor;
			textStyle.Color = marker.Label.Font.Color;
			textStyle.Font = marker.Label.Font.Font;
			textStyle.Angle = marker.Label.Font.Angle;
			string text = layer.GetLabelText(sv, pointIndex, marker.Label.Format);
			Graphics.Shapes.Text label = new Graphics.Shapes.Text(textStyle, textPoint, text);
			label.BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop;
			label.BoundLineStyle = marker.Label.BorderLine;
			result.Add(label);

			return result;
		}

		/// <summary>
		/// Builds a flat segment whose fill and border come from the series for this point index.
		/// </summary>
		protected virtual Shape CreateFunnelSegment(RectangleF bounds, float topFactor, float bottomFactor, 
			int itemIndex, SeriesView sv)
		{
			return new FunnelSegment(bounds, topFactor, bottomFactor, this, itemIndex, sv.ControlMouseHandler)
			{
				FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false),
				LineStyle = sv.GetPointBorderStyle(itemIndex),
			};
		}

		/// <summary>
		/// Empty by default, so the list order is the draw order.
		/// </summary>
		protected virtual void SortFunnelSegment(ArrayList shapes, DrawingDevice device)
		{
		}

		///////////////////////////////////////////////////////////
		/// nested classes 
		///////////////////////////////////////////////////////////	

		private class FunnelSegment : Shape
		{
			// float normalized to [0..1]: [0,0],[1,1] - same as original cuboid; [0.5,1] - "piramidic"; [0.5, 0.5] - "prismatic"
			RectangleF bounds;
			/// <summary>
			/// topFactor sets the width at bounds.Y + Height, and bottomFactor sets the width at
			/// bounds.Y.
			/// </summary>
			float topFactor;
			float bottomFactor;
			/// <summary>
			/// Kept so the neck size can be read from the owning Funnel at draw time.
			/// </summary>
			Funnel funnel;

			private Graphics.Line _lineStyle;
			public Graphics.Line LineStyle
			{
				get { return _lineStyle; }
				set { _lineStyle = value; }
			}
			// backdigrops FILL style
			private Backdrop _fillStyle;
			public Backdrop FillStyle
			{
				get { return _fillStyle; }
				set { _fillStyle = value; }
			}

			public FunnelSegment(RectangleF bounds, float topFactor, float bottomFactor, Funnel funnel, 
				int itemIndex, IMouseHandler mouseHandler)
				: base(itemIndex, mouseHandler)
			{
				this.bounds = bounds;
				this.topFactor = topFactor;
				this.bottomFactor = bottomFactor;
				this.funnel = funnel;
			}

			protected override void DrawInternal(DrawingDevice device)
			{
				float x0 = bounds.X;
				float y0 = bounds.Y;
				float width = bounds.Width;
				float height = bounds.Height;
				float nh = funnel.NeckHeight;
				float nw = funnel.NeckWidth;

				PointF[] points;
				// The shape depends on where the neck height lies against the rectangle's span. At
				// or above y0, a trapezoid runs from bottomFactor width to topFactor width; with
				// Width 100 and bottomFactor 0.5, the y0 edge spans X + 25 to X + 75. At or beyond
				// the bottom, a neck-width rectangle is drawn. Otherwise, a six-point outline runs
				// at neck width down to nh and then flares to full width.
				if (nh <= y0)
				{
					// just conical frustum
					points = new PointF[] {
						new PointF(x0 + width * (1 - bottomFactor) / 2, y0),
						new PointF(x0 + width * (1 - topFactor) / 2, y0 + height),
						new PointF(x0 + width * (1 + topFactor) / 2, y0 + height),
						new PointF(x0 + width * (1 + bottomFactor) / 2, y0)
					};
				}
				else if (nh >= y0 + height)
				{
					// just cylinder
					points = new PointF[] {
						new PointF(x0 + (width - nw) / 2, y0),
						new PointF(x0 + (width - nw) / 2, y0 + height),
						new PointF(x0 + (width + nw) / 2, y0 + height),
						new PointF(x0 + (width + nw) / 2, y0)
					};
				}
				else
				{
					// cylinder on conical frustum
					points = new PointF[] {
						new PointF(x0 + (width - nw) / 2, y0),
						new PointF(x0 + (width - nw) / 2, nh),
						new PointF(x0, y0 + height),
						new PointF(x0 + width, y0 + height),
						new PointF(x0 + (width + nw) / 2, nh),
						new PointF(x0 + (width + nw) / 2, y0)
					};
				}

				// filled polygon
				if (FillStyle != null && !FillStyle.IsInvisible)
				{
					// Fill is skipped when it is missing or invisible, and the outline is drawn
					// over the fill.
					device.DrawPolygon(FillStyle, points);
				}

				// external polyline
				if (LineStyle != null)
				{
					device.DrawPolyline(LineStyle, points, true);
				}
			}
		}
	}

	/// <summary>
	/// Replaces flat segments with 3D shapes and orders them by depth before drawing.
	/// </summary>
	internal class Funnel3D : Funnel
	{
		protected override Shape CreateFunnelSegment(RectangleF bounds, float topFactor, float bottomFactor, int itemIndex, SeriesView sv)
		{
			FunnelSegment segment = new FunnelSegment(bounds, topFactor, bottomFactor, this, itemIndex, sv);
			if (segment != null)
			{
				segment.FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false);
				segment.LineStyle = sv.GetPointBorderStyle(itemIndex);
			}
			return segment;
		}
		protected override void SortFunnelSegment(ArrayList shapes, DrawingDevice device)
		{
			// Segments are sorted farthest from the observer first, so nearer ones are painted
			// over them.
			shapes.Sort(new FunnelSegment.Comparer(device));
		}

		///////////////////////////////////////////////////////////
		/// nested classes 
		///////////////////////////////////////////////////////////	
		
		private sealed class FunnelSegment : Shape
		{
			private const int VERTEX_COUNT = 4;
			private const float DEFAULT_DEPTH = 1f;
			/// <summary>
			/// Rectangle center, used by the comparer for depth ordering.
			/// </summary>
			private PointF center;

			// float normalized to [0..1]: [0,0],[1,1] - same as original cuboid; [0.5,1] - "piramidic"; [0.5, 0.5] - "prismatic"
			RectangleF bounds;
			float topFactor;
			float bottomFactor;
			Funnel3D funnel;
			/// <summary>
			/// Taken from the series style; without one, the shape keeps a square base and a zero
			/// rotation.
			/// </summary>
			float rotationAngle;

#region properties

			private Graphics.Line _lineStyle;
			public Graphics.Line LineStyle
			{
				get { return _lineStyle; }
				set { _lineStyle = value;}
			}
			// backdigrops FILL style
			private Backdrop _fillStyle;
			public Backdrop FillStyle
			{
				get { return _fillStyle; }
				set { _fillStyle = value;}
			}
			public PointF Center
			{
				get { return center; }
			}
#endregion

			BaseStyle baseStyle = BaseStyle.SquareBase;

			public FunnelSegment(RectangleF bounds, float topFactor, float bottomFactor, Funnel3D funnel, int itemIndex, SeriesView sv)
				: base(itemIndex, sv.ControlMouseHandler)
			{
				this.bounds = bounds;
				this.topFactor = topFactor;
				this.bottomFactor = bottomFactor;
				this.funnel = funnel;
				this.center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);

				SeriesStyleFunnelPyramid style = sv.Style as SeriesStyleFunnelPyramid;
				if (style != null)
				{
					this.baseStyle = style.BaseStyle;
					this.rotationAngle = style.RotationAngle;
				}
			}

			protected override void DrawInternal(DrawingDevice device)
			{
				// newBottomWidth is the width at bounds.Y + Height and oldBottomWidth the width at
				// bounds.Y; a segment under one unit at both edges is not drawn.
				float newBottomWidth = topFactor * bounds.Width;
				float oldBottomWidth = bottomFactor * bounds.Width;
				if (newBottomWidth < 1f && oldBottomWidth < 1f)
					return;

				float nh = funnel.NeckHeight;
				float nw = funnel.NeckWidth;
				// invert is true when the bounds.Y + Height edge is not narrower; a zero
				// oldBottomWidth gives an infinite ratio, which also counts as inverted.
				bool invert = !(newBottomWidth / oldBottomWidth < 1f);

				Vector3d planeOrigin = device.LastPlaneOrigin;
				Vector3d planeOx = device.LastPlaneOx;
				Vector3d planeOy = device.LastPlaneOy;

				RectangleF localBounds;
				float localFactor;
				if (!invert)
				{
					// Not inverted: the shape's base is the bounds.Y edge, centered at local x 0,
					// and the plane origin moves to that edge's center.
					localBounds = new RectangleF(-oldBottomWidth / 2, 0, oldBottomWidth, bounds.Height);
					localFactor = newBottomWidth / oldBottomWidth;
					planeOrigin += planeOx * (bounds.X + bounds.Width / 2) + planeOy * bounds.Y;
				}
				else
				{
					// for inverted cone we swap factor and invert plane orientation
					localBounds = new RectangleF(-newBottomWidth / 2, 0, newBottomWidth, bounds.Height);
					// Inverted: the base is the wider far edge, and the factor stays at most 1;
					// edges of 40 and 80 give width 80 and factor 0.5.
					localFactor = oldBottomWidth / newBottomWidth;
					planeOrigin += planeOx * (bounds.X + bounds.Width / 2) + planeOy * (bounds.Y + bounds.Height);
				}

				// create neck segment
				Shape shape;
				// A neck boundary inside the segment produces a neck shape, with the neck height
				// measured from bounds.Y.
				if (bounds.Y < nh && nh < bounds.Y + bounds.Height)
				{
					shape = CreateNeck(localBounds, nw, nh - bounds.Y);
				}
				else
				if (nh <= bounds.Y)
				{
					// cone/pyramid based
					shape = CreateConeBased(localBounds, localFactor);
				}
				else
				{
					// cylinder/prism based 
					shape = CreateCylinderBased(localBounds, nw);
				}

				// draw shape in separate plane
				using (new DrawingDevice.StateKeeper(device))
				{
					// StateKeeper scopes the plane change to this block; negating both axes makes
					// an inverted shape grow back toward bounds.Y.
					if (!invert)
					{
						device.SetPlane(planeOrigin, planeOx, planeOy);
					}
					else
					{
						device.SetPlane(planeOrigin, -planeOx, -planeOy);
					}
					device.Draw(shape);
				}
			}

			private Shape CreateConeBased(RectangleF localBounds, float localFactor)
			{
				Shape shape;
				if (this.baseStyle == BaseStyle.SquareBase)
				{
					// A square base becomes a four-vertex pyramid with the style's rotation, and
					// any other base becomes a cone.
					shape = new Pyramid3D(LineStyle, FillStyle, localBounds)
					{
						TopRadiusFactor = localFactor,
						RotationAngle = rotationAngle,
						VertexCount = VERTEX_COUNT,
						Depth = DEFAULT_DEPTH,
					};
				}
				else
				{
					shape = new Cone3D(LineStyle, FillStyle, localBounds)
					{
						TopRadiusFactor = localFactor,
						Depth = DEFAULT_DEPTH,
					};
				}
				return shape;
			}

			private Shape CreateCylinderBased(RectangleF localBounds, float neckWidth)
			{
				Shape shape;
				if (this.baseStyle == BaseStyle.SquareBase)
				{
					// TopRadiusFactor 1 gives a constant cross-section: a prism for square bases,
					// a cylinder otherwise.
					shape = new Pyramid3D(LineStyle, FillStyle, localBounds)
					{
						TopRadiusFactor = 1,
						RotationAngle = rotationAngle,
						VertexCount = VERTEX_COUNT,
						Depth = DEFAULT_DEPTH,
					};
				}
				else
				{
					shape = new Cone3D(LineStyle, FillStyle, localBounds)
					{
						TopRadiusFactor = 1,
						Depth = DEFAULT_DEPTH,
					};
				}
				return shape;
			}

			private Shape CreateNeck(RectangleF localBounds, float neckWidth, float neckHeight)
			{
				Shape shape;
				if (this.baseStyle == BaseStyle.SquareBase)
				{
					// For square bases the neck is one pyramid tapering to neckWidth / base width;
					// round bases need a positive neck size, and otherwise no shape is created.
					shape = new Pyramid3D(LineStyle, FillStyle, localBounds)
					{
						TopRadiusFactor = neckWidth / localBounds.Width,
						RotationAngle = rotationAngle,
						VertexCount = VERTEX_COUNT,
						Depth = DEFAULT_DEPTH,
					};
				}
				else if (neckWidth > 0 && neckHeight > 0)
				{
					shape = new Neck(LineStyle, FillStyle, localBounds, neckWidth, neckHeight);
				}
				else
				{
					shape = null;
				}
				return shape;
			}

			internal sealed class Comparer : IComparer
			{
				Vector3d observer;

				public Comparer(DrawingDevice device)
				{
					// The observer point is captured once per sort.
					observer = device.GetObserverPoint();
				}
				public int Compare(Object x, Object y)
				{
					if(x == y)
						return 0;

					FunnelSegment fx = (FunnelSegment) x;
					FunnelSegment fy = (FunnelSegment) y;
					double d1 = Math.Abs(observer.Y - fx.Center.Y);
					// Returns a positive value when x is nearer along Y; with the observer at Y 0,
					// a center at 150 sorts before one at 50.
					return Math.Sign(Math.Abs(observer.Y - fy.Center.Y) - d1);
				}
			}
		}

		private sealed class Neck : Shape
		{
			RectangleF bounds;
			float neckWidth;
			float neckHeight;
			Graphics.Line lineStyle;
			Backdrop fillStyle;

			public Neck(Graphics.Line lineStyle, Backdrop fillStyle, RectangleF bounds, float neckWidth, float neckHeight)
			{
				// Sizes must be positive and may exceed the bounds by at most 0.001, which
				// tolerates float rounding.
				if (neckWidth <= 0 || neckWidth - bounds.Width > 0.001f)
				{
					throw new ArgumentException("Neck.ctor: neckWidth must be in a valid range!");
				}
				if (neckHeight <= 0 || neckHeight - bounds.Height > 0.001f)
				{
					throw new ArgumentException("Neck.ctor: neckHeight must be in a valid range!");
				}

				this.lineStyle = lineStyle;
				this.fillStyle = fillStyle;
				this.bounds = bounds;
				this.neckWidth = neckWidth;
				this.neckHeight = neckHeight;
			}

			protected override void DrawInternal(DrawingDevice device)
			{
				using (new DrawingDevice.StateKeeper(device))
				{
					// Draws a round-based neck as a base disk, a top disk, a tapered shaft and a
					// neck part, each in its own plane.
					Vector3d planeOx = device.LastPlaneOx;
					Vector3d planeOy = device.LastPlaneOy;
					Vector3d planeOz = -device.LastPlaneOz;

					// Square extents centered on the origin give circular cross-sections of neck
					// and funnel width.
					RectangleF neckBounds = new RectangleF(-neckWidth / 2, -neckWidth / 2, neckWidth, neckWidth);
					RectangleF funnelBounds = new RectangleF(-bounds.Width / 2, -bounds.Width / 2, 
						bounds.Width, bounds.Width);
					float factor = neckWidth / bounds.Width;
					float height = bounds.Height;

					Vector3d origin = device.LastPlaneOrigin;
					origin += planeOx * (bounds.X + bounds.Width / 2);
					origin += planeOy * bounds.Y;
					// A disk whose plane faces the observer is drawn in the last pass (side 3),
					// otherwise in the first (side 0).
					int k = device.IsPlaneOrientedToObserver(origin, planeOx, -planeOz) ? 3 : 0;
					int n = device.IsPlaneOrientedToObserver(origin + planeOy * height, planeOx, planeOz) ? 3 : 0;

					bool b = device.IsPlaneOrientedToObserver(origin + planeOy * (height - neckHeight), planeOx, planeOz);
					// The shaft and neck part swap order depending on whether their junction faces
					// the observer.
					int i = b ? 1 : 2;
					int j = b ? 2 : 1;

					// The four passes set the painting order of the parts.
					for (int side = 0; side < 4; side++)
					{
						// neck basement
						if (side == k)
						{
							device.SetPlane(origin, planeOx, -planeOz);
							// A full-turn sector at funnel radius draws the base disk.
							device.DrawSector(lineStyle, fillStyle, new PointF(0, 0), 
								 0, 0,
								funnelBounds.Width / 2, funnelBounds.Width / 2,
								0, 2 * (float)Math.PI, 
								false);
						}

						// neck top
						if (side == n)
						{
							device.SetPlane(origin + planeOy * height, planeOx, planeOz);
							device.DrawSector(lineStyle, fillStyle, new PointF(0, 0), 
								0, 0,
								neckWidth / 2, neckWidth / 2,
								0, 2 * (float)Math.PI,
								false);
						}

						// neck shaft
						if (side == i)
						{
							device.SetPlane(origin, planeOx, planeOz);
							// Side surfaces are filled without an outline; the shaft narrows from
							// the funnel width to neckWidth over height - neckHeight.
							device.DrawPolarPolygon(null, fillStyle, new PointF(0, 0), funnelBounds,
								height - neckHeight, 0, 2 * (float)Math.PI, factor);
						}

						// lower part
						if (side == j)
						{
							// The neck part sits on the shaft, neckHeight high, with a factor of
							// 0.99.
							device.SetPlane(origin + planeOy * (height - neckHeight), planeOx, planeOz);
							// it's fragile, but it must be slightly inside full cone 
							device.DrawPolarPolygon(null, fillStyle, new PointF(0, 0), neckBounds,
								neckHeight, 0, 2 * (float) Math.PI, 2 - 1.01f);
						}

					}
				}
			}
		}

	}
}
