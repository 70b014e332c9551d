/*
 * Renders a funnel series in one of two layouts, chosen by the series style. With YIsHeight, each
 * value sets a segment's height and the outline narrows linearly into a neck. Otherwise, each
 * value sets an edge width, and each pair of consecutive values forms a trapezoid. Both layouts
 * build FunnelSegment2 shapes through the virtual CreateSegment and collect optional label and
 * callout shapes. They pass the segments to the ArrangeSegments hook, draw them, and then draw the
 * labels. The neck size and funnelTop are written by the layout methods and read by each segment
 * while it renders, so they must be final before the segments are drawn.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

	//// Plotter for FunnelChart
	internal class FunnelSeriesRenderer : BarSeriesBase
	{
		/// <summary>
		/// Neck width and height settings are percentages capped at 50.
		/// </summary>
		private const float CalloutGap = 3, MaxNeckPct = 50f;
		/// <summary>
		/// The YIsHeight layout holds these in layout units during its loop and converts them to
		/// device units before drawing; the value-width layout sets both to zero.
		/// </summary>
		private float neckWidth, neckHeight;

		/// <summary>
		/// Device y where the funnel starts; segments measure the neck boundary from here.
		/// </summary>
		protected float funnelTop;

		protected float NeckWidth { get { return neckWidth; } }

		protected float NeckHeight { get { return neckHeight; } }

		protected override void DrawSeries(
			ProjectedDeviceBase device, ChartLayer2 chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView2 sv)
		{
			// Views without a FunnelSeriesStyle are drawn as the value-width funnel.
			if ((sv.Style as FunnelSeriesStyle)?.FunnelStyle == FunnelStyle.YIsHeight)
			{
				DrawYHeightFunnel(device, chartLayer, center, layerWidth, layerHeight, sv);
			}
			else
			{
				DrawValueWidthFunnel(device, chartLayer, center, layerWidth, layerHeight, sv);
			}
		}

		//// Plot for FunnelStyle.YIsHeight
		protected void DrawYHeightFunnel(
			ProjectedDeviceBase device, ChartLayer2 chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView2 sv)
		{
			// The values and their sum come from GetPositiveValues; nothing is drawn when there
			// are no values or the sum is not positive.
			IList<double> heights = GetPositiveValues(sv, out var totalHeight);
			int itemsCount = heights.Count;
			if (itemsCount <= 0 || totalHeight <= 0.0)
			{
				return;
			}

			// A view with neither a series style nor per-point styles is not drawn.
			if (sv.Style == null && !sv.Point.HasPerPointStyles)
			{
				return;
			}

			var funnelStyle = sv.Style as FunnelSeriesStyle;
			float pointGapPct = BarSeriesBase.GetPointGapPct(itemsCount, funnelStyle);
			float neckWidthPct = 0f, neckHeightPct = 0f;
			if (funnelStyle != null)
			{
				// Percent settings become fractions after capping, so a NeckWidth of 80 becomes
				// 0.5.
				neckWidthPct = Math.Min(funnelStyle.NeckWidth, MaxNeckPct) / 100f;
				neckHeightPct = Math.Min(funnelStyle.NeckHeight, MaxNeckPct) / 100f;
			}

			var shapes = new ArrayList(itemsCount);
			var markerShapes = new ArrayList();
			float axisNormaizedMax = 1f;

			//// Compute scale factor so the data vetically fits into the neck all the time
			float scaleHeight = (float)totalHeight;
			// Widths use a normalized scale of 1 across the layer width, and heights use the value
			// sum across the layer height, so pctPointHeight converts value units to device units.
			float pctPointWidth = layerWidth / axisNormaizedMax;
			float pctPointHeight = layerHeight / scaleHeight;

			//// Margins, scale independent
			neckWidth = neckWidthPct * axisNormaizedMax;
			neckHeight = neckHeightPct * scaleHeight;
			funnelTop = center.Y;

			//// Start drawing piramidal sections from bottom to top. Scaled layout.
			float totalOffset = 0.0f;
			for (int i = 0; i < itemsCount; i++)
			{
				// Items are laid out in reverse order: the last value sits at offset 0
				// (funnelTop), and the first value ends up furthest from it.
				int dataSetItem = itemsCount - i - 1;
				double height = heights[dataSetItem];
				// A skipped item leaves totalOffset unchanged, so no space is reserved for it.
				if (sv.Series.IsEmpty(dataSetItem) || height <= 0)
				{
					continue;
				}

				// Heights shrink by (itemsCount - 1) * pointGapPct so the gaps fit. Heights 2, 3
				// and 5 with a gap of 0.05 become 1.8, 2.7 and 4.5, and the two gaps of 0.5
				// between them bring the drawn stack back to the total of 10.
				float scaledHeight = (float)height * (1f - ((itemsCount - 1) * pointGapPct));
				// Width at the segment's far edge: neckWidth inside the neck, then rising linearly
				// to 1 at the full height. With neckWidth 0.2, neckHeight 2 and a total of 10, an
				// edge at offset 6 gets (6 - 2) * 0.8 / 8 + 0.2 = 0.6.
				float scaledBottomW = totalOffset + scaledHeight <= neckHeight
					? 0
					: ((totalOffset + scaledHeight - neckHeight) * (axisNormaizedMax - neckWidth)) / (scaleHeight - neckHeight);
				scaledBottomW += neckWidth;
				// The same formula is applied at the near edge and divided by the far width. An
				// edge at offset 4 gives 0.4, so factor is 0.4 / 0.6, about 0.67.
				float factor = ((totalOffset <= neckHeight ? 0 : ((totalOffset - neckHeight) * (axisNormaizedMax - neckWidth)) / (scaleHeight - neckHeight)) + neckWidth) / scaledBottomW;
				// The bounds are as wide as the far edge and centered horizontally in the layer.
				var bounds = new RectangleF(
					center.X - (layerWidth / 2f) + (pctPointWidth * (axisNormaizedMax - scaledBottomW) / 2f),
					center.Y + (pctPointHeight * totalOffset),
					pctPointWidth * scaledBottomW,
					pctPointHeight * scaledHeight);
				// Full width (1) goes to topFactor, which FunnelSegment2 applies at y + height;
				// factor goes to bottomFactor, applied at y.
				ChartShape item = CreateSegment(bounds, 1f, factor, dataSetItem, sv);
				if (item != null)
				{
					shapes.Add(item);
				}

				if (sv.Marker != null && sv.Marker.Label != null &&
					sv.Marker.Label.Format.Length > 0)
				{
					//// Add marker shape. Invoke virtual since behavior can differ
					markerShapes.AddRange(
						CreateSideLabels(
							center,
							bounds,
							factor,
							layerWidth,
							sv,
							funnelStyle,
							dataSetItem,
							chartLayer));
				}
				// Advance by the scaled height plus one gap of totalHeight * pointGapPct.
				totalOffset += (float)scaledHeight + ((float)totalHeight * pointGapPct);
			}

			// The neck is converted to device units after the loop and before drawing, because
			// FunnelSegment2.RenderTo compares NeckHeight with device coordinates offset from
			// funnelTop.
			neckWidth = neckWidth * pctPointWidth;
			neckHeight = neckHeight * pctPointHeight;

			// Labels are drawn only after all segments.
			ArrangeSegments(shapes, device);
			foreach (ChartShape current in shapes)
			{
				current.Draw(device);
			}

			if (markerShapes.Count > 0)
			{
				device.Draw(markerShapes);
			}
		}

		//// Plot for the funnel whose widths follow the values
		protected void DrawValueWidthFunnel(
			ProjectedDeviceBase device, ChartLayer2 chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView2 sv)
		{
			IList<double> heights = GetPositiveValues(sv, out var totalHeight);
			int itemsCount = heights.Count;
			// At least two values are needed, since each segment spans two consecutive values.
			if (itemsCount <= 1 || totalHeight <= 0.0)
			{
				return;
			}

			if (sv.Style == null && !sv.Point.HasPerPointStyles)
			{
				return;
			}

			// Widths are scaled against the largest value, so that value spans the full layer
			// width.
			double maxValue = double.MinValue;
			for (int i = 0; i < itemsCount; i++)
			{
				maxValue = Math.Max(maxValue, heights[i]);
			}

			var funnelStyle = sv.Style as FunnelSeriesStyle;
			float pctPointGap = 0.0f;
			if (funnelStyle != null)
			{
				pctPointGap = Math.Min(funnelStyle.PointGapPct, (100 - itemsCount) / (itemsCount - 1)) / 100f;
			}

			var shapes = new ArrayList(itemsCount);
			var markerShapes = new ArrayList();
			var axisNormalizedMax = (float)maxValue;
			// The itemsCount - 1 segments share the layer height, one unit each before gaps.
			float layerHeightMax = itemsCount - 1;

			//// Compute scale factors so the max item area is always in layer bounds
			//// and item heights are scaled using the same factor
			float scaleWidth = axisNormalizedMax;
			float pctPointWidth = layerWidth / scaleWidth;
			float pctPointHeight = layerHeight / layerHeightMax;

			//// Margins are zero and, thus, do not need to be adjusted after scaling
			neckWidth = 0f;
			// With no neck and a non-negative layer height, every segment takes FunnelSegment2's
			// trapezoid branch.
			neckHeight = 0f;
			funnelTop = center.Y;

			//// Start outer loop with iitem one declining slope behind the one
			//// that will be set up in the inner loop
			float heightOffset = 0.0f;
			for (int i = 0; i < itemsCount - 1; i++)
			{
				//// Compute actual data index, declining
				int dataSetItem = itemsCount - i - 2;
				double bottomWidthVal = heights[dataSetItem];
				double topWidthVal = heights[dataSetItem + 1];

				//// Data point size offsets, scaled up by scale factors
				float scaledGap = 1f - ((itemsCount - 2) * pctPointGap);
				float scaledBottomW = axisNormalizedMax;
				float pctBottomWidth = (float)(bottomWidthVal / axisNormalizedMax);
				float pctTopWidth = (float)(topWidthVal / axisNormalizedMax);

				//// Compute layout
				var bounds = new RectangleF(
					center.X - (layerWidth / 2f),
					center.Y + (pctPointHeight * heightOffset),
					pctPointWidth * scaledBottomW,
					pctPointHeight * scaledGap);
				// The ratio of the item's own value goes to topFactor, drawn at y + height; the
				// next value's ratio goes to bottomFactor, drawn at y. In the 10, 6, 2 example,
				// the first segment is 0.2 wide at y and 0.6 wide at y + height.
				ChartShape item = CreateSegment(
					bounds,
					pctBottomWidth,
					pctTopWidth,
					dataSetItem,
					sv);
				if (item != null)
				{
					shapes.Add(item);
				}

				if (sv.Marker != null && sv.Marker.Label != null &&
					sv.Marker.Label.Format.Length > 0)
				{
					//// Add marker shape, invoke virtual since behavior can differ
					//// For each side, use tope side node's point style 
					//// to handle per-side point styles.
					markerShapes.AddRange(
						CreateEdgeLabels(
							center,
							bounds,
							pctBottomWidth,
							bounds.Height,
							layerWidth,
							sv,
							funnelStyle,
							dataSetItem,
							chartLayer));
					// Each segment labels only its far edge with its own item, so the first
					// segment's near edge gets an extra label for the last item, at height 0.
					if (dataSetItem + 1 == itemsCount - 1)
					{
						markerShapes.AddRange(
							CreateEdgeLabels(
								center,
								bounds,
								pctTopWidth,
								0,
								layerWidth,
								sv,
								funnelStyle,
								dataSetItem + 1,
								chartLayer));
					}
				}

				//// Update offset for next node
				heightOffset += scaledGap + ((itemsCount - 1) * pctPointGap);
			}

			ArrangeSegments(shapes, device);
			foreach (ChartShape current in shapes)
			{
				current.Draw(device);
			}

			if (markerShapes.Count > 0)
			{
				device.Draw(markerShapes);
			}
		}

		//// Subroutine to position a marker for FunnelStyle.YIsHeight
		//// The factor is node's height factor to bottom node's upper edge, [0, 1)
		protected System.Collections.ArrayList CreateSideLabels(
			PointF center,
			RectangleF bounds,
			float factor,
			float layerWidth,
			SeriesView2 sv,
			FunnelSeriesStyle pointStyle,
			int pointIndex,
			ChartLayer2 layer)
		{
			var shapes = new System.Collections.ArrayList();
			// The point's own marker wins; otherwise the series marker is used.
			LegendMarker marker = sv.Point[pointIndex].Marker;
			if (marker == null)
			{
				marker = sv.Marker;
			}

			TextAnchor textAnchor;
			PointF position;
			if (pointStyle != null && pointStyle.OutsideLabels)
			{
				var ad = new PointF[2];
				if (pointStyle.OutsideLabelsPlacement == LabelsPlacement.Right)
				{
					// The callout starts 3 units right of the midpoint of the segment's slanted
					// right side. That side runs from x + width * (1 + factor) / 2 to x + width,
					// whose average is x + width * (3 + factor) / 4, taken at mid height.
					ad[0] = new PointF(bounds.X + (bounds.Width * (3 + factor)) / 4 + 3,
						bounds.Y + (bounds.Height / 2f));
					// The callout ends at the layer's right edge, where the label is anchored
					// middle-left.
					ad[1] = new PointF((center.X + (layerWidth / 2f)), ad[0].Y);
					textAnchor = TextAnchor.MiddleLeft;
					position = ad[1];
				}
				else
				{
					// Mirror of the right case: the left side's midpoint is x + width * (1 -
					// factor) / 4, moved 3 units outward, and the label sits at the layer's left
					// edge, anchored middle-right.
					ad[1] = new PointF(bounds.X + (bounds.Width * (1 - factor)) / 4 - 3,
						bounds.Y + (bounds.Height / 2f));
					ad[0] = new PointF((center.X - (layerWidth / 2f)), ad[1].Y);
					textAnchor = TextAnchor.MiddleRight;
					position = ad[0];
				}

				var callout = new PolygonShape2(ad);
				if (pointStyle.CalloutLine == null)
				{
					//// Callout line color is same as the label text color by default
					callout.LineStyle = new StrokeStyle(marker.Label.Font.Color);
				}
				else
				{
					callout.LineStyle = pointStyle.CalloutLine;
				}
				shapes.Add(callout);
			}
			else
			{
				// Inside labels are centered on the layer's center line at the segment's mid
				// height.
				position = new PointF(center.X, bounds.Y + (bounds.Height / 2f));
				textAnchor = TextAnchor.Center;
			}

			var textStyle = new TextStyle2();
			textStyle.Anchor = textAnchor;
			textStyle.Color = marker.Label.Font.Color;
			textStyle.Font = marker.Label.Font.Font;
			textStyle.Angle = marker.Label.Font.Angle;
			// Side labels are bounded by the base LabelSize; edge labels are not.
			textStyle.ExternalBounds = base.LabelSize;
			string labelText = layer.GetLabelText(sv, pointIndex, marker.Label.Format);
			var label = new TextShape(textStyle, position, labelText)
			{
				BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop,
				BoundLineStyle = marker.Label.BorderLine
			};
			shapes.Add(label);

			return shapes;
		}

		//// Subroutine to position a marker at a segment edge for the funnel whose widths follow the values
		protected System.Collections.ArrayList CreateEdgeLabels(
			PointF center,
			RectangleF bounds,
			float topFactor,
			float height,
			float layerWidth,
			SeriesView2 sv,
			FunnelSeriesStyle pointStyle,
			int pointIndex,
			ChartLayer2 layer)
		{
			var shapes = new System.Collections.ArrayList();
			// The point's own marker wins; otherwise the series marker is used.
			LegendMarker marker = sv.Point[pointIndex].Marker;
			if (marker == null)
			{
				marker = sv.Marker;
			}

			TextAnchor textAnchor;
			PointF position;
			if (pointStyle != null && pointStyle.OutsideLabels)
			{
				var ad = new PointF[2];
				if (pointStyle.OutsideLabelsPlacement == LabelsPlacement.Right)
				{
					// topFactor times the bounds width is the edge width, so half of it from
					// center.X is the edge's right end. The callout starts 3 units past that end,
					// height below bounds.Y.
					ad[0] = new PointF(
						center.X + (bounds.Width * topFactor) / 2 + 3,
						bounds.Y + height);
					ad[1] = new PointF(
						center.X + (layerWidth / 2f),
						ad[0].Y);
					textAnchor = TextAnchor.MiddleLeft;
					position = ad[1];
				}
				else
				{
					ad[1] = new PointF(
						center.X - (bounds.Width * topFactor) / 2 - 3,
						bounds.Y + height);
					ad[0] = new PointF(
						center.X - (layerWidth / 2f),
						ad[1].Y);
					textAnchor = TextAnchor.MiddleRight;
					position = ad[0];
				}

				var callout = new PolygonShape2(ad);
				if (pointStyle.CalloutLine == null)
				{
					//// Callout line color is same as the label text color by default
					callout.LineStyle = new StrokeStyle(marker.Label.Font.Color);
				}
				else
				{
					callout.LineStyle = pointStyle.CalloutLine;
				}
				shapes.Add(callout);
			}
			else
			{
				// Without outside labels, the text is centered on the edge itself.
				position = new PointF(center.X, bounds.Y + height);
				textAnchor = TextAnchor.Center;
			}

			var textStyle = new TextStyle2();
			textStyle.Anchor = textAnchor;
			textStyle.Color = marker.Label.Font.Color;
			textStyle.Font = marker.Label.Font.Font;
			textStyle.Angle = marker.Label.Font.Angle;
			string labelText = layer.GetLabelText(sv, pointIndex, marker.Label.Format);
			var label = new TextShape(textStyle, position, labelText)
			{
				BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop,
				BoundLineStyle = marker.Label.BorderLine
			};
			shapes.Add(label);

			return shapes;
		}

		//// Virtual subroutine to create shapes depending on specific behavior
		protected virtual ChartShape CreateSegment(
			RectangleF bounds, float topFactor, float bottomFactor, int itemIndex, SeriesView2 sv)
		{
			// Fill and border styles come from the view for this item; the fill style is given the
			// segment bounds.
			return new FunnelSegment2(bounds, topFactor, bottomFactor, this, itemIndex, sv.ControlMouseHandler)
			{
				FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false),
				LineStyle = sv.GetPointBorderStyle(itemIndex)
			};
		}

		//// Virtual, behavior specific recipient of shapes before its drawing
		protected virtual void ArrangeSegments(System.Collections.ArrayList shapes, ProjectedDeviceBase device)
		{
		}

		//// Trapezoid
		private class FunnelSegment2 : ChartShape
		{
			private readonly RectangleF bounds;
			private readonly float topFactor, bottomFactor;
			private readonly FunnelSeriesRenderer funnel;

			private StrokeStyle lineStyle;

			private Backdrop2 fillStyle;

			public Backdrop2 FillStyle
			{
				get { return fillStyle; }
				set { fillStyle = value; }
			}

			public StrokeStyle LineStyle
			{
				get { return lineStyle; }
				set { lineStyle = value; }
			}

			/// <summary>
			/// The segment keeps a reference to the renderer, so RenderTo reads the neck and
			/// funnelTop values at draw time rather than at construction.
			/// </summary>
			public FunnelSegment2(RectangleF bounds, float topFactor, float bottomFactor, FunnelSeriesRenderer funnel, int itemIndex, MouseHandler mouseHandler)
				: base(itemIndex, mouseHandler)
			{
				this.bounds = bounds;
				this.topFactor = topFactor;
				this.bottomFactor = bottomFactor;
				this.funnel = funnel;
			}

			protected override void RenderTo(ProjectedDeviceBase device)
			{
				float x = bounds.X;
				float y = bounds.Y;
				float width = bounds.Width;
				float height = bounds.Height;
				// Device y of the neck boundary, measured from funnelTop.
				float neckHeight = funnel.funnelTop + funnel.NeckHeight;
				float neckWidth = funnel.NeckWidth;
				PointF[] points;
				// A segment starting at or beyond the neck boundary is a trapezoid, bottomFactor
				// wide at y and topFactor wide at y + height. One ending before the boundary is a
				// rectangle of neck width. One straddling it is a hexagon: the neck rectangle up
				// to the boundary, then flaring to the full bounds width at y + height, ignoring
				// both factors.
				if (neckHeight <= y)
				{
					//// Above neck
					points = new[]
					{
						new PointF(x + (width * (1 - bottomFactor)) / 2, y),
						new PointF(x + (width * (1 - topFactor)) / 2, y + ((height))),
						new PointF(x + (width * (1 + topFactor)) / 2, y + ((height))),
						new PointF(x + (width * (1 + bottomFactor)) / 2, y)
					};
				}
				else if (neckHeight >= y + height)
				{
					//// Below neck
					points = new[]
					{
						new PointF(x + ((width - neckWidth) / 2), y),
						new PointF(x + ((width - neckWidth) / 2), y + ((height))),
						new PointF(x + ((width + neckWidth) / 2), y + ((height))),
						new PointF(x + ((width + neckWidth) / 2), y)
					};
				}
				else
				{
					//// Within neck
					points = new[]
					{
						new PointF(x + ((width - neckWidth) / 2), y),
						new PointF(x + ((width - neckWidth) / 2), neckHeight),
						new PointF(x, y + height),
						new PointF(x + width, y + height),
						new PointF(x + ((width + neckWidth) / 2), neckHeight),
						new PointF(x + ((width + neckWidth) / 2), y)
					};
				}

				// Fill is skipped when the backdrop has no fill; the outline is stroked as a
				// closed shape.
				if (FillStyle != null && !FillStyle.HasNoFill)
				{
					device.FillPolygonStyled(FillStyle, points);
				}

				if (LineStyle != null)
				{
					device.StrokePolyline(LineStyle, points, true);
				}
			}
		}
	}
}
