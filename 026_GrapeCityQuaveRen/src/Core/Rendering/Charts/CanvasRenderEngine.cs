/*
 * Adapts chart drawing calls to a drawing canvas: each coordinate and length arrives in pixels and
 * is multiplied by 15 to get twips, then shifted by the target area's top-left corner. Colors,
 * stroke width, dashes, opacity and font come from the shared RenderContext, and a fresh pen or
 * brush is built from it on every draw. Canvas state is a stack: BeginRender/EndRender and each
 * StartGroup/EndGroup push and pop it, so calls must stay paired and nested. Clip rectangles
 * registered by AddClipRect are only applied later when a group names their clip path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using DataVisualization.RenderEngine;
using GrapeCity.QuaveRen.Drawing;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class CanvasRenderEngine : IRenderEngine
	{
		private readonly IDrawingCanvas canvas;
		private readonly ITextMetricsProvider metricsProvider;
		private readonly RectangleF area;
		private readonly Dictionary<string, RectangleF> clipRects = new Dictionary<string, RectangleF>();
		/// <summary>
		/// Mutable drawing state shared with the caller through Context; every pen, brush and font
		/// property reads it at the moment of each draw call.
		/// </summary>
		private readonly RenderContext context = new RenderContext();

		public CanvasRenderEngine(IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, RectangleF area)
		{
			this.canvas = canvas;
			this.metricsProvider = metricsProvider;
			this.area = area;
		}

		/// <summary>
		/// Opacity is reset before drawing, and the pushed state keeps the area clip until
		/// EndRender pops it.
		/// </summary>
		public void BeginRender()
		{
			var context = Context;
			context.Opacity = 1f;
			this.canvas.PushState();

			this.canvas.IntersectClip(this.area);
		}

		public void EndRender()
		{
			this.canvas.PopState();
		}

		public void SetViewportSize(float width, float height)
		{
			// not needed in our render pipeline
		}

		/// <summary>
		/// Only the first rectangle stored for a clip path is kept; later calls with the same path
		/// are ignored.
		/// </summary>
		public void AddClipRect(RectangleF clipRect, string clipPath)
		{
			if (!this.clipRects.ContainsKey(clipPath))
			{
				this.clipRects.Add(clipPath, clipRect);
			}
		}

		/// <summary>
		/// State is pushed even when no clip applies, so EndGroup can always pop. The clip is taken
		/// only for groups without a class name whose path was registered, and the stored pixel
		/// rectangle is converted to twips and offset like any other shape.
		/// </summary>
		public void StartGroup(string className, string clipPath)
		{
			this.canvas.PushState();

			if (string.IsNullOrEmpty(className) && this.clipRects.TryGetValue(clipPath, out var clipRect))
			{
				// intersect clip
				this.canvas.IntersectClip(new RectangleF(
								this.ToTwips(clipRect.Left) + this.area.Left,
								this.ToTwips(clipRect.Top) + this.area.Top,
								this.ToTwips(clipRect.Width),
								this.ToTwips(clipRect.Height)));
			}
		}

		public void EndGroup()
		{
			this.canvas.PopState();
		}

		/// <summary>
		/// Turns centre and radii into a bounding box, e.g. cx=10, rx=4 gives x = 150-60+area.Left
		/// = 90+area.Left and width 120 twips.
		/// </summary>
		public void DrawEllipse(float cx, float cy, float rx, float ry)
		{
			var x = this.ToTwips(cx) - this.ToTwips(rx) + this.area.Left;
			var y = this.ToTwips(cy) - this.ToTwips(ry) + this.area.Top;
			var w = 2 * this.ToTwips(rx);
			var h = 2 * this.ToTwips(ry);
			var rect = new RectangleF(x, y, w, h);
			// The fill brush defaults to transparent, so an ellipse with no fill colour draws
			// nothing here; the outline is drawn only for a positive pen width.
			this.canvas.FillEllipse(this.FillBrush, rect); // fill
			if (this.StrokePen.Width > 0)
				this.canvas.DrawEllipse(this.StrokePen, rect); // stroke
		}

		public void DrawRect(float x, float y, float w, float h)
		{
			var x1 = this.ToTwips(x) + this.area.Left;
			var y1 = this.ToTwips(y) + this.area.Top;
			var w1 = this.ToTwips(w);
			var h1 = this.ToTwips(h);
			var rect = new RectangleF(x1, y1, w1, h1);
			this.canvas.FillRectangle(this.FillBrush, rect); // fill
			if (this.StrokePen.Width > 0)
				this.canvas.DrawRectangle(this.StrokePen, rect); // stroke
		}

		public void DrawLine(float x1, float y1, float x2, float y2)
		{
			var pen = this.StrokePen;
			if (pen.Width > 0)
			{
				this.canvas.DrawLine(pen, new PointF(this.ToTwips(x1) + this.area.Left, this.ToTwips(y1) + this.area.Top),
								new PointF(this.ToTwips(x2) + this.area.Left, this.ToTwips(y2) + this.area.Top));
			}
		}

		public void DrawLines(PointF[] points)
		{
			var pen = this.StrokePen;
			if (pen.Width > 0)
			{
				this.canvas.DrawLines(pen, points.Select(this.ToCanvasPoint).ToArray());
			}
		}

		public void DrawSplines(PointF[] points)
		{
			// A null pen tells DrawAndFillPath to skip the outline and only fill.
			PenEx pen = this.StrokePen.Width > 0 ? this.StrokePen : null;
			var pathEx = new PathEx();
			// The points go to AddBeziers unchanged, so the caller supplies them already laid out
			// as Bezier control points.
			var array = points.Select(this.ToCanvasVector).ToArray();
			pathEx.AddBeziers(array);
			this.canvas.DrawAndFillPath(pen, this.FillBrush, pathEx);
		}

		public void DrawPolygon(PointF[] points)
		{
			var pointFArray = points.Select(this.ToCanvasPolygonPoint).ToArray();

			this.canvas.FillPolygon(this.FillBrush, pointFArray); // fill

			var pen = this.StrokePen;
			if (pen.Width > 0)
				this.canvas.DrawPolygon(pen, pointFArray); // stroke
		}

		public void DrawPieSegment(float cx, float cy, float radius, float startAngle, float sweepAngle)
		{
			PenEx pen = this.StrokePen.Width > 0 ? this.StrokePen : null;
			var pathEx = new PathEx();
			// Angles arrive in radians and are converted to degrees for the arc.
			pathEx.AddArc(this.ToTwips(cx) - this.ToTwips(radius) + this.area.Left, this.ToTwips(cy) - this.ToTwips(radius) + this.area.Top,
							2 * this.ToTwips(radius), 2 * this.ToTwips(radius), (float)(startAngle * 180f / Math.PI), (float)(sweepAngle * 180f / Math.PI));
			// A partial sweep gets a line back to the centre to form a wedge; a full circle skips
			// it so no radius line shows.
			if (sweepAngle < 2 * Math.PI)
				// line to center
				pathEx.AddLineTo(new Vector2(this.ToTwips(cx) + this.area.Left, this.ToTwips(cy) + this.area.Top));
			pathEx.CloseFigure();
			this.canvas.DrawAndFillPath(pen, this.FillBrush, pathEx);
		}

		public void DrawDonutSegment(float cx, float cy, float radius, float innerRadius, float startAngle, float sweepAngle)
		{
			// An inner radius under one pixel is drawn as a plain pie slice.
			if (innerRadius < 1f) { DrawPieSegment(cx, cy, radius, startAngle, sweepAngle); return; }

			PenEx pen = this.StrokePen.Width > 0 ? this.StrokePen : null;
			var path = new PathEx();
			path.AddArc(this.ToTwips(cx) - this.ToTwips(radius) + this.area.Left, this.ToTwips(cy) - this.ToTwips(radius) + this.area.Top,
										2 * this.ToTwips(radius), 2 * this.ToTwips(radius), (float)(startAngle * 180f / Math.PI), (float)(sweepAngle * 180f / Math.PI));
			// The inner arc runs backwards, from the end angle with a negated sweep, so together
			// with CloseFigure the two arcs bound one ring segment.
			path.AddArc(this.ToTwips(cx) - this.ToTwips(innerRadius) + this.area.Left, this.ToTwips(cy) - this.ToTwips(innerRadius) + this.area.Top,
										2 * this.ToTwips(innerRadius), 2 * this.ToTwips(innerRadius), (float)((startAngle + sweepAngle) * 180f / Math.PI), (float)(-sweepAngle * 180f / Math.PI));

			path.CloseFigure();
			this.canvas.DrawAndFillPath(pen, this.FillBrush, path);
		}

		public void DrawString(string text, Point pt)
		{
			var textSize = this.MeasureString(text);
			// The point is taken as the text's bottom-left corner: the measured height is
			// subtracted from y so the text sits above it.
			var rect = new RectangleF(this.ToTwips(pt.X) + this.area.Left, this.ToTwips(pt.Y) - this.ToTwips(textSize.Height) + this.area.Top,
							this.ToTwips(textSize.Width), this.ToTwips(textSize.Height));
			this.canvas.DrawString(text, this.TextFont, this.TextBrush, rect, StringFormatEx.GetGenericTypographic);
		}

		public void DrawStringRotated(string text, PointF pt, PointF center, float angle)
		{
			var restore = this.canvas.Transform;
			// With prepended order the text is first moved so the centre is at the origin, rotated
			// by angle degrees, then moved back, which rotates it about the centre.
			var rotate = this.canvas.Transform
					.Translate(this.ToTwips(center.X) + this.area.Left, this.ToTwips(center.Y) + this.area.Top, MatrixOrderEx.Prepend)
					.RotateDeg(angle, MatrixOrderEx.Prepend)
					.Translate(this.ToTwips(-center.X) - this.area.Left, this.ToTwips(-center.Y) - this.area.Top, MatrixOrderEx.Prepend);

			this.canvas.PushState();
			this.canvas.Transform = rotate;
			// Coordinates are truncated to whole pixels here because DrawString takes an integer
			// point.
			this.DrawString(text, new Point((int)pt.X, (int)pt.Y));
			this.canvas.Transform = restore;
			this.canvas.PopState();
		}

		public void DrawImage(string imageHref, float x, float y, float w, float h)
		{
		}

		/// <summary>
		/// Returns pixels: the provider measures in twips with unlimited width and height, so no
		/// wrapping, and the result is divided by 15. A null text measures as empty.
		/// </summary>
		public SizeF MeasureString(string text)
		{
			if (text == null) return SizeF.Empty;
			var textSize = this.metricsProvider.MeasureString(this.TextFont, text, StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
			return new SizeF(this.ToPixels(textSize.Width), this.ToPixels(textSize.Height));
		}

		public RenderContext Context => this.context;

		private float ToTwips(float pixels) => pixels * 15;

		private float ToPixels(float twips) => twips / 15;

		private FontStyle TextFontStyle => Context.FontStyle == DataVisualization.FontStyle.Italic ? FontStyle.Italic : FontStyle.Normal;

		private FontDecoration TextFontDecoration => Context.TextDecoration switch
		{
			DataVisualization.TextDecoration.LineThrough => FontDecoration.Linethrough,
			DataVisualization.TextDecoration.Overline => FontDecoration.Overline,
			DataVisualization.TextDecoration.Underline => FontDecoration.Underline,
			_ => FontDecoration.None
		};

		private FontWeight TextFontWeight => (FontWeight)(short)(100 * (Context.FontWeight / 100));

		private FontInfo TextFont => new FontInfo(Context.FontFamily, Context.FontSize, TextFontStyle, TextFontWeight, TextFontDecoration);

		private PenEx StrokePen
		{
			get
			{
				var stroke = Context.Stroke ?? Color.Transparent;
				PenEx pen = this.canvas.CreatePen(ApplyOpacity(stroke, Context.Opacity), this.ToTwips(Context.StrokeWidth));
				// A dash array with a single entry is ignored and the pen stays solid.
				if (Context.StrokeDashArray.Length > 1)
				{
					pen.DashStyle = PenStyleEx.Custom;
					pen.DashPattern = Context.StrokeDashArray;
				}
				return pen;
			}
		}

		private BrushEx TextBrush => this.canvas.CreateSolidBrush(ApplyOpacity(Context.TextFill ?? Color.Black, Context.Opacity));

		private BrushEx FillBrush => this.canvas.CreateSolidBrush(ApplyOpacity(Context.Fill ?? Color.Transparent, Context.Opacity));

		/// <summary>
		/// Only the alpha channel is scaled, e.g. alpha 200 at opacity 0.5 becomes 100; opacity of
		/// exactly 1 returns the colour unchanged.
		/// </summary>
		private static Color ApplyOpacity(Color color, double opacity)
		{
			if (opacity != 1d)
				return Color.FromArgb((byte)(color.A * opacity), color.R, color.G, color.B);
			return color;
		}

		private PointF ToCanvasPoint(PointF p) => new PointF(this.ToTwips(p.X) + this.area.Left, this.ToTwips(p.Y) + this.area.Top);

		private Vector2 ToCanvasVector(PointF p) => new Vector2(this.ToTwips(p.X) + this.area.Left, this.ToTwips(p.Y) + this.area.Top);

		private PointF ToCanvasPolygonPoint(PointF p) => new PointF(this.ToTwips(p.X) + this.area.Left, this.ToTwips(p.Y) + this.area.Top);
	}
}
