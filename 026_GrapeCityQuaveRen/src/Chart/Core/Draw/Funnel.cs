/*
 * Draws a funnel series view in one of two layouts, chosen by the style's FunnelStyle, with
 * YIsHeight when no funnel style is set. In YIsHeight each value sets a segment's height, and the
 * outline narrows linearly to a neck. In YIsWidth each pair of consecutive values sets a segment's
 * two edge widths. Both paths build segment shapes through CreateFunnelSegment and collect label
 * and callout shapes. They pass the segments through SortFunnelSegment, then draw the segments and
 * then the labels. The neck sizes and funnelTop are written to fields during layout and read back
 * by FunnelSegment.DrawInternal, so segments must be drawn after the call that set them.
 */
using System;
using System.Drawing;

using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

using ArrayList = System.Collections.ArrayList;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	/// <summary>
	/// Implements funnel series view.
	/// </summary>
	internal class Funnel : FunnelPyramidBase
	{
		public Funnel( ChartLayer layer ) : base( layer )
		{
		}

		/// <summary>
		/// Neck size, first as a fraction of the unit width and in value units of height during
		/// layout, then scaled to device units before the segments draw. YIsWidth sets it to zero.
		/// </summary>
		private float neckWidthAbs = 0;
		private float neckHeightAbs = 0;
		/// <summary>
		/// Y coordinate where the first segment starts (offset 0). Segments add the neck height to
		/// it to find where the neck ends.
		/// </summary>
		protected float funnelTop = 0;

		protected float NeckWidth
		{
			get
			{
				return neckWidthAbs;
			}
		}

		protected float NeckHeight
		{
			get
			{
				return neckHeightAbs;
			}
		}

		protected override void DrawSeriesView(Device device, ChartLayer chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView sv)
		{
			if (((sv.Style as SeriesStyleFunnelPyramid)?.FunnelStyle ?? FunnelStyle.YIsHeight) == FunnelStyle.YIsHeight)
				DrawSeriesViewYIsHeight(device, chartLayer, center, layerWidth, layerHeight, sv);
			else
				DrawSeriesViewYIsWidth(device, chartLayer, center, layerWidth, layerHeight, sv);
		}

		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			// Per-point legend entries are switched off only for the YIsHeight layout. YIsWidth
			// leaves the series setting as it is.
			if (((seriesView.Style as SeriesStyleFunnelPyramid)?.FunnelStyle ?? FunnelStyle.YIsHeight) == FunnelStyle.YIsHeight)
				seriesView.LegendPerPoints = false;
			return CreateLegendItems(seriesView, StdLegendMarkers.Bar);
		}

		protected void DrawSeriesViewYIsHeight(Device device, ChartLayer chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView sv)
		{
			double maxValue;
			IndexedValue[] values = PrepareData(sv, out maxValue);
			int i, count = values.Length;
			// Nothing is drawn when there are no values or the value returned through the out
			// parameter is not positive, since it becomes the divisor for realHeight.
			if (count <= 0 || maxValue <= 0d)
				return;
			// A series style or per-point styles are required to fill the segments.
			if (sv.Style == null && !sv.Point.HasPerPointStyles)
				return;

			// get style
			SeriesStyleFunnelPyramid style = sv.Style as SeriesStyleFunnelPyramid;
			float neckWidth = 0;
			float neckHeight = 0;
			float gap = 0;
			if (style != null)
			{
				// Neck sizes are percentages capped at 50 and turned into fractions: a NeckWidth
				// of 30 gives 0.3.
				neckWidth = Math.Min(style.NeckWidth, 50f)/100f;
				neckHeight = Math.Min(style.NeckHeight, 50f)/100f;
				// The gap cap uses integer division so that all gaps together leave room for the
				// segments. With 5 points the cap is 95/4 = 23, so the gap is at most 0.23 and
				// heights keep 1 - 4*0.23 = 0.08 of their size. A single point has no gap.
				gap = (count > 1) ? (Math.Min(style.PointGapPct, (100-count)/(count-1)))/100f : 0;
			}

			// create shapes
			ArrayList shapes = new ArrayList( count );
			ArrayList labelShapes = new ArrayList();
			// The funnel is laid out in units one wide and maxValue high. realWidth and realHeight
			// convert those units to device units.
			float unitWidth = 1;
			float maxHeight = (float)maxValue;
			float realWidth = layerWidth/unitWidth;
			float realHeight = layerHeight/maxHeight;
			neckWidthAbs = neckWidth*unitWidth;
			neckHeightAbs = neckHeight*maxHeight;
			funnelTop = center.Y;
			float offset = 0;
			// Values are placed from the last index down, so values[count-1] sits at offset 0.
			for (i = count - 1; i >= 0; i--)
			{
				// compute data
				int index = values[i].Index;
				// Zero values get Single.Epsilon so their segment still exists. Each height is
				// scaled by the share left after the count-1 gaps.
				float height = (float)(values[i].IsZero ? Single.Epsilon : values[i].Value) * (1 - (count - 1)*gap);
				// Width grows linearly from the neck width at the neck height to the full unit
				// width at maxHeight. The fallback guards the division when no height remains
				// below the neck.
				float slope = 
					(maxHeight - neckHeightAbs > 0) 
					? (unitWidth - neckWidthAbs)/(maxHeight - neckHeightAbs) 
					: 10000;
				// Width at the segment's far edge (offset + height). With maxValue 100 and a
				// 20%/20% neck, slope = 0.8/80 = 0.01, so a segment from 0 to 50 gets (50-20)*0.01
				// + 0.2 = 0.5.
				float topWidth = 
					offset + height <= neckHeightAbs
					? 0
					: (offset + height - neckHeightAbs)*slope;
				topWidth += neckWidthAbs;
				// Width at the near edge (offset) relative to the far edge. In the same example
				// this is 0.2/0.5 = 0.4. The 1E-5 keeps the division away from zero.
				float bottomFactor = ((offset <= neckHeightAbs ? 0 : (offset - neckHeightAbs)*slope) + neckWidthAbs)/(topWidth + 1E-5f);

				// create shape
				RectangleF segmentBounds = new RectangleF(
					center.X - layerWidth/2 + realWidth*(unitWidth - topWidth)/2,
					center.Y + realHeight*offset,
					realWidth*topWidth,
					realHeight*height
					);
				// The bounds are centred horizontally and exactly as wide as the far edge, so its
				// factor is 1 and bottomFactor narrows the edge at bounds.Y.
				Shape shape = CreateFunnelSegment(
					segmentBounds, 
					1, 
					bottomFactor,
					index,
					sv
					);
				if (shape != null)
					shapes.Add(shape);

				// add label
				if (sv.Marker != null && sv.Marker.Label != null && sv.Marker.Label.Format.Length > 0)
					labelShapes.AddRange(GetLabelShapeYIsHeight(center, segmentBounds, bottomFactor, layerWidth, sv, style, index, chartLayer));

				// The next segment starts after this one plus a gap of gap*maxValue units.
				offset += height + ((float)maxValue * gap);
			}
			// convert neckWidth, neckHeight to absolute values
			neckWidthAbs *= realWidth;
			// Neck height now in device units; FunnelSegment adds it to funnelTop to find the
			// neck's end.
			neckHeightAbs *= realHeight;

			// draw shapes
			SortFunnelSegment(shapes, device);
			// The base SortFunnelSegment leaves the list unchanged, so segments draw in creation
			// order; labels go on top afterwards.
			foreach (Shape shape in shapes)
			{
				shape.Draw(device);
			}
			// draw labels
			if (labelShapes.Count > 0)
				device.Draw(labelShapes);
		}

		protected void DrawSeriesViewYIsWidth(
			Device device, ChartLayer chartLayer, 
			PointF center, float layerWidth, float layerHeight, SeriesView sv
			)
		{
			double minValue;
			IndexedValue[] values = PrepareData(sv, out minValue);
			int i, count = values.Length;
			// At least two values are needed, because each segment joins two consecutive values.
			if (count <= 1 || minValue <= 0d)
				return;
			if (sv.Style == null && !sv.Point.HasPerPointStyles)
				return;

			// get max value
			double maxValue = Double.MinValue;
			// The largest value defines the full width, so every edge width is a fraction of it.
			for (i = 0; i < count; i++)
				maxValue = Math.Max(maxValue, values[i].Value);

			// get style
			SeriesStyleFunnelPyramid style = sv.Style as SeriesStyleFunnelPyramid;
			float gap = 0;
			if (style != null)
			{
				// count is at least 2 here, so the divisor is never zero. With 2 points the cap is
				// 98.
				gap = (Math.Min(style.PointGapPct, (100-count)/(count-1)))/100f;
			}

			// create shapes
			ArrayList shapes = new ArrayList( count );
			ArrayList labelShapes = new ArrayList();
			float unitWidth = (float)maxValue;
			// Each segment takes one vertical unit, giving count-1 units in total.
			float maxHeight = count - 1;
			float realWidth = layerWidth/unitWidth;
			float realHeight = layerHeight/maxHeight;
			neckWidthAbs = 0;	// we don't use these values for YIsWidth
			neckHeightAbs = 0;	// we don't use these values for YIsWidth
			funnelTop = center.Y;
			float offset = 0;
			// Each pass joins values[i] and values[i+1], starting with the last pair at offset 0.
			for (i = count-2; i >=0; i--)
			{
				// compute data
				int index1 = values[i].Index;
				int index2 = values[i+1].Index;
				double height1 = values[i].IsZero ? Double.Epsilon : values[i].Value;
				double height2 = values[i+1].IsZero ? Double.Epsilon : values[i+1].Value;
				// Every segment has the same shrunken height. The step height + (count-1)*gap
				// makes the last segment end exactly at count-1. With 3 points and a gap of 0.1:
				// height 0.9, step 1.1, and the second segment runs from 1.1 to 2.0.
				float height = 1 - (count-2)*gap;
				float width = unitWidth;
				// Edge widths relative to the largest value: 50 with a maximum of 200 gives 0.25.
				float topWidth = (float)(height1/unitWidth); 
				float bottomWidth = (float)(height2/unitWidth); 
    
				// create shape
				RectangleF segmentBounds = new RectangleF(
					center.X - layerWidth/2,
					center.Y + realHeight*offset,
					realWidth*width,
					realHeight*height
					);
				// The bounds span the full layer width. values[i] sets the width at bounds.Y +
				// height and values[i+1] the width at bounds.Y. With zero neck sizes, any segment
				// starting at or below funnelTop falls into FunnelSegment's trapezoid case.
				Shape shape1 = CreateFunnelSegment(
					segmentBounds, 
					topWidth, 
					bottomWidth,
					index1,
					sv
					);
				if( shape1!=null )
					shapes.Add( shape1 );

				// add label
				if (sv.Marker != null && sv.Marker.Label != null && sv.Marker.Label.Format.Length > 0)
				{
					// label for first point of segment
					labelShapes.AddRange(
						GetLabelShapeYIsWidth(
						center,
						segmentBounds,
						topWidth,
						segmentBounds.Height,
						layerWidth,
						sv,
						style,
						index1,
						chartLayer)
						);
					// i == count-2 is the first pass. Its index2 (count-1) is never the first
					// point of another segment, so it is labelled here, at the bounds.Y edge
					// (height 0).
					if (i == count - 2)
					{
						// label for second point of the last segment
						labelShapes.AddRange(
							GetLabelShapeYIsWidth(
							center,
							segmentBounds, 
							bottomWidth,
							0,
							layerWidth,
							sv,
							style,
							index2,
							chartLayer)
							);
					}
				}
				offset += height + (count - 1)*gap;
			}

			// draw shapes
			SortFunnelSegment(shapes, device);
			foreach (Shape shape in shapes)
				shape.Draw(device);
			// draw labels
			if (labelShapes.Count > 0)
				device.Draw(labelShapes);
		}

		/// <summary>
		/// Returns the point's label text and, for outside labels, a callout line from the
		/// segment's slanted side to the layer edge. The y position is always the segment's
		/// mid-height.
		/// </summary>
		protected ArrayList GetLabelShapeYIsHeight(
			PointF center, RectangleF bounds, float factor, float layerWidth,
			SeriesView sv, SeriesStyleFunnelPyramid pointStyle, int pointIndex, 
			ChartLayer layer)
		{
			ArrayList res = new ArrayList();
			// A per-point marker overrides the series marker.
			Marker marker = sv.Point[pointIndex].Marker;
			if (marker == null)
				marker = sv.Marker;

			TextAnchor anchor;
			PointF position;
			if (pointStyle.OutsideLabels)
			{
				PointF[] points = new PointF[2];
				// put label outside the shape
				if (pointStyle.OutsideLabelsPlacement == LabelsPlacement.Right)
				{
					// The x position is halfway between the wide edge's right end (width W) and
					// the narrow edge's right end (W*(1+factor)/2), giving W*(3+factor)/4, plus a
					// 3-unit gap. For factor 0.5 this is 0.875*W.
					points[0] = new PointF(
						bounds.X + bounds.Width*(3 + factor)/4 + 3, 
						bounds.Y + bounds.Height/2
						);
					points[1] = new PointF(
						center.X + layerWidth/2, 
						points[0].Y
						);
					anchor = TextAnchor.MiddleLeft;
					position = points[1];
				}
				else
				{
					// Mirror of the right side: W*(1-factor)/4 is midway along the left slanted
					// side, minus 3.
					points[1] = new PointF(
						bounds.X + bounds.Width*(1 - factor)/4 - 3,
						bounds.Y + bounds.Height/2
						);
					points[0] = new PointF(
						center.X - layerWidth/2, 
						points[1].Y
						);
					anchor = TextAnchor.MiddleRight;
					position = points[0];
				}
				// draw line
				Polyline calloutLine = new Polyline(points);
				// Without a callout style, the line takes the label font's color.
				if (pointStyle.CalloutLine == null)
					calloutLine.LineStyle = new GrapeCity.QuaveRen.Chart.Graphics.Line(marker.Label.Font.Color);
				else
					calloutLine.LineStyle = pointStyle.CalloutLine;
				res.Add(calloutLine);
			}
			else
			{
				// Inside labels are centred on the layer's centre x.
				position = new PointF(center.X, bounds.Y + bounds.Height/2); 
				anchor = TextAnchor.Center;
			}

			// draw label
			TextStyle textStyle = new TextStyle();
			textStyle.Anchor = anchor;
			textStyle.Color = marker.Label.Font.Color;
			textStyle.Font = marker.Label.Font.SysFont;
			textStyle.Angle = marker.Label.Font.Angle;
			string label = layer.GetLabelText(sv, pointIndex, marker.Label.Format);
			Text text = new Text(textStyle, position, label);
			text.BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop;
			text.BoundLineStyle = marker.Label.BorderLine;

			res.Add(text);
			return res;
		}

		/// <summary>
		/// Same as GetLabelShapeYIsHeight, except that height picks the y within the bounds and
		/// topFactor is the edge width at that y. The callout starts 3 units outside half that
		/// width, measured from the centre.
		/// </summary>
		protected ArrayList GetLabelShapeYIsWidth(
			PointF center, RectangleF bounds, 
			float topFactor, float height, float layerWidth,
			SeriesView sv, SeriesStyleFunnelPyramid pointStyle, int pointIndex,
			ChartLayer layer
			)
		{
			ArrayList res = new ArrayList();
			Marker marker = sv.Point[pointIndex].Marker;
			if (marker == null)
				marker = sv.Marker;

			TextAnchor anchor;
			PointF position;
			if (pointStyle.OutsideLabels)
			{
				PointF[] points = new PointF[2];
				// put label outside the shape
				if (pointStyle.OutsideLabelsPlacement == LabelsPlacement.Right)
				{
					points[0] = new PointF(
						center.X + bounds.Width*topFactor/2 + 3, 
						bounds.Y + height
						);
					points[1] = new PointF(
						center.X + layerWidth/2, 
						points[0].Y
						);
					anchor = TextAnchor.MiddleLeft;
					position = points[1];
				}
				else
				{
					points[1] = new PointF(
						center.X - bounds.Width*topFactor/2 - 3, 
						bounds.Y + height
						);
					points[0] = new PointF(
						center.X - layerWidth/2, 
						points[1].Y
						);
					anchor = TextAnchor.MiddleRight;
					position = points[0];
				}
				// draw line
				Polyline calloutLine = new Polyline(points);
				if (pointStyle.CalloutLine == null)
					calloutLine.LineStyle = new GrapeCity.QuaveRen.Chart.Graphics.Line(marker.Label.Font.Color);
				else
					calloutLine.LineStyle = pointStyle.CalloutLine;
				res.Add(calloutLine);
			}
			else
			{
				position = new PointF(center.X, bounds.Y + height); 
				anchor = TextAnchor.Center;
			}

			// draw label
			TextStyle textStyle = new TextStyle();
			textStyle.Anchor = anchor;
			textStyle.Color = marker.Label.Font.Color;
			textStyle.Font = marker.Label.Font.SysFont;
			textStyle.Angle = marker.Label.Font.Angle;
			string label = layer.GetLabelText(sv, pointIndex, marker.Label.Format);
			Text text = new Text(textStyle, position, label);
			text.BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop;
			text.BoundLineStyle = marker.Label.BorderLine;

			res.Add(text);
			return res;
		}

		/// <summary>
		/// Fill and border come from the point's styles. The fill is resolved against the segment
		/// bounds.
		/// </summary>
		protected virtual Shape CreateFunnelSegment(RectangleF bounds, float topFactor, float bottomFactor, int itemIndex, SeriesView sv)
		{
			FunnelSegment res = new FunnelSegment(bounds, topFactor, bottomFactor, this, itemIndex, sv.ControlMouseHandler);
			res.FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false);
			res.LineStyle = sv.GetPointBorderStyle(itemIndex);
			return res;
		}

		/// <summary>
		/// Does nothing here; as a virtual, an override can reorder the shapes list before drawing.
		/// </summary>
		protected virtual void SortFunnelSegment(ArrayList shapes, Device device)
		{
		}

		/// <summary>
		/// Shape is defined by bounding rectangle and top and bottom factors.
		/// Top factor is relative width of bar top remaining after scaling 
		/// the bounding [0, 1]x[0, 1] rectangle to bounds.
		/// Bottom factor is the same for bottom edge.
		/// </summary>

		private class FunnelSegment: Shape
		{
			/// <summary>
			/// The segment holds only its bounds and edge factors. Neck sizes and funnelTop are
			/// read from the owning Funnel when the segment draws.
			/// </summary>
			private RectangleF bounds;
			private float topFactor;
			private float bottomFactor;
			private Funnel funnel;

			protected GrapeCity.QuaveRen.Chart.Graphics.Line _lineStyle = null;
			public GrapeCity.QuaveRen.Chart.Graphics.Line LineStyle 
			{
				get
				{
					return _lineStyle;
				}
				set
				{
					_lineStyle = value;
				}
			}

			protected GrapeCity.QuaveRen.Chart.Graphics.Backdrop _fillStyle = null;
			public GrapeCity.QuaveRen.Chart.Graphics.Backdrop FillStyle 
			{
				get
				{
					return _fillStyle;
				}
				set
				{
					_fillStyle = value;
				}
			}

			public FunnelSegment(RectangleF bounds, float topFactor, float bottomFactor, Funnel funnel, int itemIndex, IMouseHandler mouseHandler) : base(itemIndex, mouseHandler)
			{
				this.bounds = bounds;
				this.topFactor = topFactor;
				this.bottomFactor = bottomFactor;
				this.funnel = funnel;
			}

			protected override void DrawInternal(Device device)
			{
				float x = bounds.X;
				float y = bounds.Y;
				float	width = bounds.Width;
				float height = bounds.Height;
				// Y where the neck ends in device units. This relies on the layout having already
				// scaled NeckHeight.
				float neckHeight = funnel.funnelTop + funnel.NeckHeight;
				float neckWidth = funnel.NeckWidth;
				PointF[] points;
				// A segment starting at or past the neck's end is a trapezoid: bottomFactor is at
				// y and topFactor at y+height. For example, width 200 and bottomFactor 0.4 give a
				// y edge from x+60 to x+140 and a full-width far edge.
				if (neckHeight <= y)
				{
					// it is drawn as a trapezoid
					points = new PointF[]{ 
						new PointF(x + width*(1 - bottomFactor)/2, y),
						new PointF(x + width*(1 - topFactor)/2, y + height),
						new PointF(x + width*(1 + topFactor)/2, y + height),
						new PointF(x + width*(1 + bottomFactor)/2, y)
					};
				}
				else if (neckHeight >= y + height)
				{
					// it is drawn as a rectangle of neck width
					points = new PointF[]{ 
						new PointF(x + (width - neckWidth)/2, y),
						new PointF(x + (width - neckWidth)/2, y + height),
						new PointF(x + (width + neckWidth)/2, y + height),
						new PointF(x + (width + neckWidth)/2, y)
					};
				}
				else
				{
					// A segment straddling the neck's end is a hexagon: neck width from y to the
					// neck's end, then widening to the full bounds width at y+height.
					points = new PointF[]{ 
						new PointF(x + (width - neckWidth)/2, y),
						new PointF(x + (width - neckWidth)/2, neckHeight),
						new PointF(x, y + height),
						new PointF(x + width, y + height),
						new PointF(x + (width + neckWidth)/2, neckHeight),
						new PointF(x + (width + neckWidth)/2, y)
					};
				}

				// draw
				if (FillStyle != null && !FillStyle.IsInvisible)
					device.DrawPolygon(FillStyle, points);
				// The same points are outlined as a closed polyline.
				if (LineStyle != null)
					device.DrawPolyline(LineStyle, points, true);
			}
		}
	}
}
