/*
 * Draws one map line element, a geo line string or a multi-line string, in separate layer passes:
 * shadow, border, the line itself, and a text label laid along its segments. Render folds the
 * element's X/Y offset into the transform and then dispatches on the layer level. The shadow and
 * border passes reuse DrawShape with a pen widened by the border on both sides, so when the
 * Element pass runs after them its narrower stroke sits on top. The label is split across
 * successive segments, and each piece is rotated to its segment's direction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
	using GrapeCity.QuaveRen.Rendering.Tools;
	using GrapeCity.QuaveRen.Rendering.Components.Map;
	using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
	using GrapeCity.QuaveRen.PageReportModel;
	using Map = GrapeCity.QuaveRen.Rendering.Components.Map.Map;
	using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;

	internal sealed class MapLineElement : MapElementBase
	{
		private readonly IMapLineElement _line;

		public MapLineElement(IMapLineElement line)
		{
			if (line == null)
				throw new ArgumentNullException(nameof(line));
			_line = line;
		}

		private float LineWidth => _line.Width.ToTwips();

		private float BorderWidth => _line.Style.DefaultBorderWidth.ToTwips();

		public void Render(IMapRenderDevice device, CoordinateTransform transform, MapLayerLevel level)
		{
			// The element offset goes into the transform before any pass draws, so all four levels
			// shift together.
			transform = ProjectionExtensions.PrependOffset(transform, _line.OffsetX, _line.OffsetY);
			switch (level)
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

		private void RenderShadow(IDrawingCanvas canvas, CoordinateTransform transform)
		{
			var offset = _line.Style.ShadowOffset.ToTwips();
			// A zero or negative shadow offset draws no shadow.
			if (0 < offset)
			{
				transform = ProjectionExtensions.AppendOffset(transform, offset, offset);
				// ShadowIntensity is read as a percentage of black opacity: 50 gives 127.5, which
				// truncates to alpha 127, and 100 gives 255.
				var color = Color.FromArgb((int)(byte)(_line.ShadowIntensity * 255 / 100D), 0, 0, 0);
				// The shadow matches the border's outer width, for example a 20-twip line with a
				// 5-twip border gives 30.
				using (var pen = PenFactory.Create(canvas, color, LineWidth + BorderWidth * 2, _line.Transparency))
					DrawShape(canvas, transform, pen);
			}
		}

		private void RenderElement(IMapRenderDevice device, CoordinateTransform transform)
		{
			// The stroke is drawn inside an interactive-area scope for this element, and the scope
			// receives whether the element's resolved action is empty.
			using (device.TrackInteractiveArea(_line, Map.ResolveElementAction(_line).IsActionEmpty()))
			using (var pen = PenFactory.Create(device.Canvas, _line.Style, LineWidth, _line.Transparency))
				DrawShape(device.Canvas, transform, pen);
		}

		private void RenderBorder(IDrawingCanvas canvas, CoordinateTransform transform)
		{
			if (BorderWidth <= 0)
				return;

			var color = _line.Style.DefaultBorderColor.ToColor();
			// This pen is BorderWidth wider on each side, so once the element stroke covers the
			// middle, a rim of BorderWidth stays visible on both sides.
			using (var pen = PenFactory.Create(canvas, color, LineWidth + BorderWidth * 2, _line.Transparency))
				DrawShape(canvas, transform, pen);
		}

		private void RenderLabel(IMapRenderDevice device, CoordinateTransform transform)
		{
			var label = _line.Label;
			if (string.IsNullOrEmpty(label))
				return;

			var canvas = device.Canvas;
			var metrics = device.TextMetricsProvider;
			// Label text takes Style.Color, while the line stroke takes the style's
			// BackgroundColor.
			var color = _line.Style.Color.ToColor().ApplyTransparency(_line.Transparency);
			var font = StyleMeasureExtensions.CreateFontInfo(_line.Style);

			using (var brush = canvas.CreateSolidBrush(color))
			{
				var format = new StringFormatEx
				{
					WrapMode = WrapMode.WordWrap
				};

				// The label is consumed segment by segment: a 20-character label whose first
				// segment fits 8 characters draws those 8 there and carries 12 to the next.
				// Segments that fit nothing are skipped, and text still left when the segments run
				// out is not drawn.
				foreach (var segment in GetSegments(_line.Shape))
				{
					var start = segment.Start;
					var end = segment.End;
					var points = transform.Transform(new[]
					{
						new PointF((float)start.X, (float)start.Y),
						new PointF((float)end.X, (float)end.Y)
					}).ToArray();
					var segmentWidth = points[1].X - points[0].X;
					var segmentHeight = points[1].Y - points[0].Y;
					// The segment length after transformation is the width available to the text.
					var segmentSize = (float)Math.Sqrt(segmentWidth * segmentWidth + segmentHeight * segmentHeight);
					// Height is unbounded, so only the segment length limits how many characters
					// fit.
					var maximumHeight = float.MaxValue;
					var result = metrics.MeasureString(font, label, _line.Style, format, segmentSize, maximumHeight, null);
					if (0 < result.CharsFitted)
					{
						var singleLabel = label.Substring(0, result.CharsFitted);
						label = label.Substring(result.CharsFitted, label.Length - result.CharsFitted);
						DrawLabel(canvas, singleLabel, points, new SizeF(result.Width, result.Height), font, brush, format);
						if (label.Length == 0)
							break;
					}
				}
			}
		}

		private void DrawLabel(IDrawingCanvas canvas, string label, PointF[] linePoints, SizeF textSize, FontInfo font, BrushEx brush, StringFormatEx format)
		{
			try
			{
				// The canvas state is pushed here and popped in finally, so the rotation never
				// leaks into later drawing, even if DrawString throws.
				canvas.PushState();

				var centerX = linePoints[0].X + (linePoints[1].X - linePoints[0].X) / 2;
				var centerY = linePoints[0].Y + (linePoints[1].Y - linePoints[0].Y) / 2;
				var mid = new PointF(centerX, centerY);

				// The angle from the midpoint to the end point equals the segment's direction.
				var angle = GetAngle(mid, linePoints[1]);
				// Angles beyond ±90 are turned by 180 so the text is not upside down: 150 becomes
				// -30, and -120 becomes -300, which is the same rotation as 60.
				if (Math.Abs(angle) > 90)
				{
					angle -= 180;
				}
				var transform = canvas.Transform;
				// The translate and rotate are prepended, so label coordinates start at the
				// segment midpoint with the x axis running along the segment.
				transform = transform.Translate(mid.X, mid.Y, MatrixOrderEx.Prepend);
				transform = transform.RotateDeg(angle, MatrixOrderEx.Prepend);
				canvas.Transform = transform;

				var layout = GetLabelLayout(textSize);
				canvas.DrawString(label, font, brush, layout, format);
			}
			finally
			{
				canvas.PopState();
			}
		}

		private RectangleF GetLabelLayout(SizeF textSize)
		{
			// Example: a 20-twip line with a 5-twip border gives 15. With Above and a
			// 100-twip-high text, yOffset is -115, so the text's bottom clears the stroke. With
			// Below, its top starts 15 below the centreline.
			var lineAndBorderWidth = LineWidth / 2 + BorderWidth;
			var yOffset = 0f;

			switch (_line.LabelPlacement)
			{
				case MapLineLabelPlacement.Above:
					yOffset = -textSize.Height - lineAndBorderWidth;
					break;
				case MapLineLabelPlacement.Center:
					yOffset = -textSize.Height / 2;
					break;
				case MapLineLabelPlacement.Below:
					yOffset = lineAndBorderWidth;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			// The text is centred horizontally on the midpoint. Any placement other than the three
			// handled ones throws.
			return new RectangleF(-textSize.Width / 2, yOffset, textSize.Width, textSize.Height);
		}

		private static IEnumerable<LineSegment2> GetSegments(GeoShape shape)
		{
			switch (shape)
			{
				case GeoLineString line:
					return GetLineSegments(line);
				case GeoMultiLineString multiline:
					return multiline.Lines.SelectMany(x => GetLineSegments(x));
			}
			// Shapes other than line strings yield no segments, so they get no label.
			return Enumerable.Empty<LineSegment2>();
		}

		private static IEnumerable<LineSegment2> GetLineSegments(GeoLineString line)
		{
			// Consecutive points are paired, so n points give n-1 segments, and fewer than two
			// points give none.
			GeoPoint first = null;
			foreach (var point in line.Points)
			{
				if (first != null)
					yield return new LineSegment2(first, point);
				first = point;
			}
		}

		private static float GetAngle(PointF centerPoint, PointF endPoint)
		{
			var width = endPoint.X - centerPoint.X;
			var height = endPoint.Y - centerPoint.Y;
			// Atan2 returns radians in the range -π to π, which are converted to degrees.
			var angle = Math.Atan2(height, width);
			return (float)(angle * 180D / Math.PI);
		}

		private void DrawShape(IDrawingCanvas canvas, CoordinateTransform transform, PenEx pen)
		{
			switch (_line.Shape)
			{
				case GeoLineString line:
					DrawLine(line, canvas, transform, pen);
					break;
				case GeoMultiLineString multiline:
					DrawMultiLine(multiline, canvas, transform, pen);
					break;
				default:
					// Unrecognised shapes only log a warning, and nothing is drawn.
					Trace.TraceWarning($"Map line element is not recognized for the rendering.");
					break;
			}
		}

		private static void DrawMultiLine(GeoMultiLineString line, IDrawingCanvas canvas, CoordinateTransform transform, PenEx pen)
		{
			foreach (var subline in line.Lines)
				DrawLine(subline, canvas, transform, pen);
		}

		private static void DrawLine(GeoLineString line, IDrawingCanvas canvas, CoordinateTransform transform, PenEx pen)
			=> canvas.DrawLines(pen, transform.Transform(line.Points.Select(p => new PointF((float) p.X, (float) p.Y))).ToArray());

		private static class PenFactory
		{
			public static PenEx Create(IDrawingCanvas canvas, Color brushColor, float width, double transparency)
			{
				var pen = canvas.CreatePen(brushColor.ApplyTransparency(transparency));
				ApplyRoundStyle(pen, width);
				return pen;
			}

			public static PenEx Create(IDrawingCanvas canvas, IStyle style, float width, double transparency)
			{
				// This overload takes its colour from BackgroundColor and its dash pattern from
				// the style.
				var pen = canvas.CreatePen(style.BackgroundColor.ToColor().ApplyTransparency(transparency), width);
				pen.DashStyle = style.GetDefaultPenStyle();
				ApplyRoundStyle(pen, width);
				return pen;
			}

			private static void ApplyRoundStyle(PenEx pen, float width)
			{
				// Round caps, joins and dash caps are set on every pen. Setting the width here
				// also covers the colour overload, whose CreatePen call passes no width.
				pen.EndCap = pen.StartCap = LineCap.Round;
				pen.LineJoin = LineJoin.Round;
				pen.DashCap = DashCap.Round;
				pen.Width = width;
			}
		}

		/// <summary>
		/// Holds two consecutive points in geo coordinates; they are transformed only when a label
		/// is measured.
		/// </summary>
		private struct LineSegment2
		{
			public LineSegment2(GeoPoint start, GeoPoint end)
			{
				Start = start;
				End = end;
			}

			public GeoPoint Start { get; }

			public GeoPoint End { get; }
		}
	}
}
