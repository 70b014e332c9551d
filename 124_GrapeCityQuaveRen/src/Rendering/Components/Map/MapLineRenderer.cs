/*
 * Draws a map line element, a line string or multi-line string, in separate passes chosen by map
 * layer level: shadow, border, the line itself, and the label. Each pass shifts the caller's
 * transform by the element's own offset. The shadow and border passes both stroke the same
 * geometry with a pen wider than the line, so each shows around the line only when drawn beneath
 * the element pass. The label pass breaks the label text across the shape's segments and draws
 * each piece rotated along its segment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MapLineRenderer : IMapSpatialElementRenderer
	{
		public MapLineRenderer(IMapLineElement line)
		{
			if(line == null)
				throw new ArgumentNullException(nameof(line));
			_line = line;
		}

		private float LineWidth
		{
			get { return _line.Width.ToTwips(); }
		}

		private float BorderWidth
		{
			get { return _line.Style.DefaultBorderWidth.ToTwips(); }
		}
		/// <summary>
		/// Each call handles a single level and ignores any level not listed in the switch, so the
		/// caller calls this once per level.
		/// </summary>
		public void Render(IMapRenderDevice device, IMapTransform transform, MapLayerLevel level)
		{
			transform = transform.PrependOffset(_line.OffsetX, _line.OffsetY);
			switch(level)
			{
				case MapLayerLevel.Shadow:
					RenderShadow(device.Canvas, transform);
					break;
				case MapLayerLevel.Border:
					RenderBorder(device.Canvas, transform);
					break;
				case MapLayerLevel.Element:
					RenderElement(device, transform);
					break;
				case MapLayerLevel.MarkerAndLabel:
					RenderLabel(device, transform);
					break;
			}
		}

		private void RenderShadow(IDrawingCanvas canvas, IMapTransform transform)
		{
			var offset = _line.Style.ShadowOffset.ToTwips();
			// A zero or negative offset draws no shadow at all.
			if(offset <= 0)
				return;
			transform = transform.AppendOffset(offset, offset);

			// Alpha comes from a 0–100 intensity, for example 50 * 255 / 100 = 127.5, which
			// truncates to 127.
			var color = Color.FromArgb((byte)(_line.ShadowIntensity*255/100), 0, 0, 0);
			// The pen covers the line plus a border on both sides, so the shadow matches the full
			// outline drawn by the border and element passes.
			using(var pen = LinePenFactory.Create(canvas, color, LineWidth + BorderWidth*2, _line.Transparency))
				DrawShape(canvas, transform, pen);
		}

		private void RenderElement(IMapRenderDevice device, IMapTransform transform)
		{
			using(device.TrackInteractiveArea(_line, _line.ResolveElementAction().IsActionEmpty()))
			using(var pen = LinePenFactory.Create(device.Canvas, _line.Style, LineWidth, _line.Transparency))
				DrawShape(device.Canvas, transform, pen);
		}

		private void RenderBorder(IDrawingCanvas canvas, IMapTransform transform)
		{
			if(BorderWidth <= 0)
				return;

			var color = _line.Style.DefaultBorderColor.ToColor();
			// With a line width of 20 and a border width of 5, this pen is 30 wide, leaving 5 of
			// border visible on each side once the narrower element pen is drawn on top.
			using(var backgroundPen = LinePenFactory.Create(canvas, color, LineWidth + BorderWidth*2, _line.Transparency))
				DrawShape(canvas, transform, backgroundPen);
		}

		private void RenderLabel(IMapRenderDevice device, IMapTransform transform)
		{
			var label = _line.Label;
			if(string.IsNullOrEmpty(label))
				return;

			var canvas = device.Canvas;
			var textMetricsProvider = device.TextMetricsProvider;

			var textColor = _line.Style.Color.ToColor().ApplyTransparency(_line.Transparency);
			var font = _line.Style.CreateFontInfo();
			using(var brush = canvas.CreateSolidBrush(textColor))
			{
				var format = new StringFormatEx { WrapMode = WrapMode.WordWrap };
				// Label text is used up segment by segment. Each segment takes the characters that
				// fit its on-canvas length, and any text left after the last segment is not drawn.
				foreach(var segment in GetShapeSegments(_line.Shape))
				{
					var start = segment.Start;
					var end = segment.End;

					// Segment length is measured after transformation so the text fits the drawn
					// length, not the geographic distance.
					var twipSegment = transform.Transform(new[]
					{
						new PointF((float)start.X, (float)start.Y),
						new PointF((float)end.X, (float)end.Y)
					}).ToArray();

					var segmentDx = twipSegment[1].X - twipSegment[0].X;
					var segmentDy = twipSegment[1].Y - twipSegment[0].Y;

					var layoutWidth = (float)Math.Sqrt(segmentDx*segmentDx + segmentDy*segmentDy);
					var maxLayoutHeight = float.MaxValue;

					var textMetrics = textMetricsProvider.MeasureString(font, label, _line.Style, format, layoutWidth, maxLayoutHeight);

					// A segment too short for even one character is skipped and the text carries
					// over to the next segment.
					if(textMetrics.CharsFitted == 0)
						continue;

					var textPart = label.Substring(0, textMetrics.CharsFitted);
					label = label.Substring(textMetrics.CharsFitted, label.Length - textMetrics.CharsFitted);

					DrawLabelPart(
						canvas,
						textPart,
						twipSegment,
					new SizeF(textMetrics.Width, textMetrics.Height),
						font,
						brush,
						format);

					if(label.Length == 0)
						break;
				}
			}
		}

		private void DrawLabelPart(IDrawingCanvas canvas, string label,
			PointF[] linePoints, SizeF textSize, FontInfo font, BrushEx brush, StringFormatEx format)
		{
			try
			{
				// PopState in the finally block restores the canvas transform even if drawing
				// throws, so the rotation does not leak into later drawing.
				canvas.PushState();

				var centerPoint = new PointF(linePoints[0].X + (linePoints[1].X - linePoints[0].X) / 2,
					linePoints[0].Y + (linePoints[1].Y - linePoints[0].Y) / 2);
				var endPoint = linePoints[1];

				var angle = CalculateAngle(centerPoint, endPoint);
				// Flips text that would read upside down, for example a segment pointing left at
				// 180° becomes 0°, and 135° becomes -45°.
				if(Math.Abs(angle) > 90)
					angle -= 180;

				var m = canvas.Transform;
				// Translate then rotate, both prepended, makes a local frame with its origin at
				// the segment midpoint and its x-axis along the segment, which GetLabelBounds
				// relies on.
				m = m.Translate(centerPoint.X, centerPoint.Y, MatrixOrderEx.Prepend);
				m = m.RotateDeg(angle, MatrixOrderEx.Prepend);
				canvas.Transform = m;

				var labelBounds = GetLabelBounds(textSize);
				canvas.DrawString(label, font, brush, labelBounds, format);
			} finally
			{
				canvas.PopState();
			}
		}

		/// <summary>
		/// Builds the text box in the rotated local frame, centred horizontally on the midpoint.
		/// Above and Below keep the text clear of half the line width plus the border width.
		/// </summary>
		private RectangleF GetLabelBounds(SizeF textSize)
		{
			var lineBorderXExtend = LineWidth/2 + BorderWidth;
			float yCoordinate;
			switch(_line.LabelPlacement)
			{
				case MapLineLabelPlacement.Above:
					yCoordinate = -textSize.Height - lineBorderXExtend;
					break;
				case MapLineLabelPlacement.Center:
					yCoordinate = -textSize.Height/2;
					break;
				case MapLineLabelPlacement.Below:
					yCoordinate = lineBorderXExtend;
					break;
				default:
					// A placement value outside the three handled cases throws.
					throw new ArgumentOutOfRangeException();
			}
			return new RectangleF(-textSize.Width/2, yCoordinate, textSize.Width, textSize.Height);
		}

		private static IEnumerable<LineSegment> GetShapeSegments(GeoShape shape)
		{
			if(shape is GeoLineString)
				return GetLineSegments(shape as GeoLineString);
			if(shape is GeoMultiLineString)
				return (shape as GeoMultiLineString).Lines.SelectMany(x => GetLineSegments(x));
			// Any other shape type gives no segments, so it gets no label.
			return Enumerable.Empty<LineSegment>();
		}

		/// <summary>
		/// Yields consecutive point pairs lazily, so n points give n-1 segments and a single point
		/// gives none.
		/// </summary>
		private static IEnumerable<LineSegment> GetLineSegments(GeoLineString line)
		{
			GeoPoint start = null;
			foreach(var point in line.Points)
			{
				if(start != null)
					yield return new LineSegment(start, point);
				start = point;
			}
		}

		private struct LineSegment
		{
			public LineSegment(GeoPoint start, GeoPoint end)
				: this()
			{
				Start = start;
				End = end;
			}

			public GeoPoint Start { get; private set; }
			public GeoPoint End { get; private set; }
		}

		/// <summary>
		/// Returns the direction from centre to end in degrees, from -180 to 180, as given by
		/// Atan2.
		/// </summary>
		private static float CalculateAngle(PointF centerPoint, PointF endPoint)
		{
			var dx = endPoint.X - centerPoint.X;
			return (float)(Math.Atan2(endPoint.Y - centerPoint.Y, dx)*180/Math.PI);
		}

		private void DrawShape(IDrawingCanvas canvas, IMapTransform transform, PenEx pen)
		{
			// Shape types other than the two line kinds draw nothing.
			var shape = _line.Shape;
			if(shape is GeoLineString)
				DrawLine(shape as GeoLineString, canvas, transform, pen);
			else if(shape is GeoMultiLineString)
				DrawLine(shape as GeoMultiLineString, canvas, transform, pen);
		}

		private static void DrawLine(GeoMultiLineString line, IDrawingCanvas canvas, IMapTransform transform, PenEx pen)
		{
			foreach(var lineString in line.Lines)
				DrawLine(lineString, canvas, transform, pen);
		}

		private static void DrawLine(GeoLineString line, IDrawingCanvas canvas, IMapTransform transform,
			PenEx pen)
		{
			canvas.DrawLines(pen,
				transform.Transform(line.Points.Select(p => new PointF((float)p.X, (float)p.Y))).ToArray());
		}

		private readonly IMapLineElement _line;

		/// <summary>
		/// The colour overload makes plain solid pens for the shadow and border. The style overload
		/// takes the colour from the style's background and applies its dash pattern for the line
		/// itself.
		/// </summary>
		private static class LinePenFactory
		{
			public static PenEx Create(IDrawingCanvas canvas, Color brushColor, float width, double transparency)
			{
				var penColor = brushColor.ApplyTransparency(transparency);
				var result = canvas.CreatePen(penColor);
				ConfigurePen(result, width);
				return result;
			}

			public static PenEx Create(IDrawingCanvas canvas, IStyle style, float width, double transparency)
			{
				var penColor = style.BackgroundColor.ToColor().ApplyTransparency(transparency);
				var result = canvas.CreatePen(penColor, width);
				result.DashStyle = style.GetDefaultPenStyle();
				ConfigurePen(result, width);
				return result;
			}

			/// <summary>
			/// Round caps and joins keep the wide border and shadow pens flush around the line's
			/// ends and corners.
			/// </summary>
			private static void ConfigurePen(PenEx pen, float width)
			{
				pen.EndCap = pen.StartCap = LineCap.Round;
				pen.LineJoin = LineJoin.Round;
				pen.DashCap = DashCap.Round;
				pen.Width = width;
			}
		}
	}
}
