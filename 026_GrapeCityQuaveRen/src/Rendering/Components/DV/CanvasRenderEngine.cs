using System;
using System.Drawing;
using System.Linq;
using System.Numerics;
using DataVisualization.RenderEngine;
using GrapeCity.QuaveRen.Drawing;
using DvFontStyle = DataVisualization.FontStyle;
using DvTextDecoration = DataVisualization.TextDecoration;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;
using FontWeight = GrapeCity.QuaveRen.Drawing.FontWeight;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary>
    /// Draws the data visualization engine's output on a report canvas. The engine works in pixels
    /// from the chart's top-left corner; the canvas in twips, so every coordinate is scaled by
    /// <see cref="ChartRenderer.TwipsPerPx"/> and moved to the chart bounds. Font sizes are points.
    /// </summary>
    internal sealed class CanvasRenderEngine : IRenderEngine
    {
        private readonly System.Collections.Generic.Dictionary<string, RectangleF> _clipRects = new System.Collections.Generic.Dictionary<string, RectangleF>();
        private readonly IDrawingCanvas _canvas;
        private readonly ITextMetricsProvider _metricsProvider;
        private readonly RectangleF _area;

        public CanvasRenderEngine(IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, RectangleF area)
        {
            _canvas = canvas;
            _metricsProvider = metricsProvider;
            _area = area;
        }

        public RenderContext Context { get; } = new RenderContext { Opacity = 1, FontFamily = "Arial", FontSize = 10, FontWeight = 400 };

        public void BeginRender()
        {
            // The state pushed here is popped by EndRender, dropping the chart clip with it.
            _canvas.PushState();
            _canvas.IntersectClip(_area);
        }

        public void EndRender() => _canvas.PopState();

        public void SetViewportSize(float width, float height)
        {
        }

        /// <summary>The first rectangle registered under an id wins.</summary>
        public void AddClipRect(RectangleF clipRect, string clipPath)
        {
            if (clipPath != null && !_clipRects.ContainsKey(clipPath))
                _clipRects.Add(clipPath, clipRect);
        }

        /// <summary>Each group pushes the canvas state, clipped to its registered rectangle if any.</summary>
        public void StartGroup(string className, string clipPath)
        {
            _canvas.PushState();
            if (!string.IsNullOrEmpty(clipPath) && _clipRects.TryGetValue(clipPath, out var rect))
                _canvas.IntersectClip(ToCanvas(rect));
        }

        public void EndGroup() => _canvas.PopState();

        public void DrawEllipse(float cx, float cy, float rx, float ry)
        {
            var rect = ToCanvas(new RectangleF(cx - rx, cy - ry, 2 * rx, 2 * ry));
            _canvas.FillEllipse(Brush, rect);
            var pen = Pen;
            if (pen != null)
                _canvas.DrawEllipse(pen, rect);
        }

        public void DrawRect(float x, float y, float w, float h)
        {
            var rect = ToCanvas(new RectangleF(x, y, w, h));
            _canvas.FillRectangle(Brush, rect);
            var pen = Pen;
            if (pen != null)
                _canvas.DrawRectangle(pen, rect);
        }

        public void DrawLine(float x1, float y1, float x2, float y2)
        {
            var pen = Pen;
            if (pen != null)
                _canvas.DrawLine(pen, ToCanvas(new PointF(x1, y1)), ToCanvas(new PointF(x2, y2)));
        }

        public void DrawLines(PointF[] points)
        {
            var pen = Pen;
            if (pen != null && points.Length > 1)
                _canvas.DrawLines(pen, points.Select(ToCanvas).ToArray());
        }

        /// <summary>A smooth curve through the points, outlined only.</summary>
        public void DrawSplines(PointF[] points)
        {
            var pen = Pen;
            if (pen == null || points.Length < 2)
                return;
            var path = new PathEx();
            path.AddCurve(points.Select(p => ToVector(ToCanvas(p))).ToArray(), 0.5f);
            _canvas.DrawAndFillPath(pen, null, path);
        }

        public void DrawPolygon(PointF[] points)
        {
            var polygon = points.Select(ToCanvas).ToArray();
            _canvas.FillPolygon(Brush, polygon);
            var pen = Pen;
            if (pen != null)
                _canvas.DrawPolygon(pen, polygon);
        }

        /// <summary>Angles come in radians, clockwise from the x axis.</summary>
        public void DrawPieSegment(float cx, float cy, float radius, float startAngle, float sweepAngle)
        {
            var path = new PathEx();
            var bounds = ToCanvas(new RectangleF(cx - radius, cy - radius, 2 * radius, 2 * radius));
            path.AddArc(bounds.X, bounds.Y, bounds.Width, bounds.Height, ToDegrees(startAngle), ToDegrees(sweepAngle));
            // A full circle has no wedge edge back to the centre.
            if (sweepAngle < 2 * Math.PI)
                path.AddLineTo(ToVector(ToCanvas(new PointF(cx, cy))));
            path.CloseFigure();
            _canvas.DrawAndFillPath(Pen, Brush, path);
        }

        /// <summary>An inner radius under one pixel can't be seen: the segment is drawn as a pie wedge.</summary>
        public void DrawDonutSegment(float cx, float cy, float radius, float innerRadius, float startAngle, float sweepAngle)
        {
            if (innerRadius < 1)
            {
                DrawPieSegment(cx, cy, radius, startAngle, sweepAngle);
                return;
            }
            var path = new PathEx();
            var outer = ToCanvas(new RectangleF(cx - radius, cy - radius, 2 * radius, 2 * radius));
            var inner = ToCanvas(new RectangleF(cx - innerRadius, cy - innerRadius, 2 * innerRadius, 2 * innerRadius));
            path.AddArc(outer.X, outer.Y, outer.Width, outer.Height, ToDegrees(startAngle), ToDegrees(sweepAngle));
            // The inner arc runs back from the end angle, so both arcs form one closed ring segment.
            path.AddArc(inner.X, inner.Y, inner.Width, inner.Height, ToDegrees(startAngle + sweepAngle), -ToDegrees(sweepAngle));
            path.CloseFigure();
            _canvas.DrawAndFillPath(Pen, Brush, path);
        }

        /// <summary>The point is the left end of the text's baseline: the text box rises above it.</summary>
        public void DrawString(string text, Point pt)
        {
            if (string.IsNullOrEmpty(text))
                return;
            var size = MeasureString(text);
            var rect = ToCanvas(new RectangleF(pt.X, pt.Y - size.Height, size.Width, size.Height));
            _canvas.DrawString(text, Font, _canvas.CreateSolidBrush(Context.TextFill ?? Color.Black), rect, StringFormatEx.GetGenericTypographic);
        }

        /// <summary>Draws the text turned by the angle (radians) around the centre point.</summary>
        public void DrawStringRotated(string text, PointF pt, PointF center, float angle)
        {
            var old = _canvas.Transform;
            var c = ToCanvas(center);
            _canvas.PushState();
            _canvas.Transform = Matrix3x2.CreateRotation(angle, new Vector2(c.X, c.Y)) * old;
            DrawString(text, new Point((int)pt.X, (int)pt.Y));
            _canvas.Transform = old;
            _canvas.PopState();
        }

        /// <summary>Images given by reference are not loaded by the report canvas: nothing is drawn.</summary>
        public void DrawImage(string imageHref, float x, float y, float w, float h)
        {
        }

        /// <summary>Single-line size of the text in the current font, in pixels.</summary>
        public SizeF MeasureString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return SizeF.Empty;
            var size = _metricsProvider.MeasureString(Font, text, StringFormatEx.GetGenericTypographic);
            return new SizeF(size.Width / ChartRenderer.TwipsPerPx, size.Height / ChartRenderer.TwipsPerPx);
        }

        private FontInfo Font
        {
            get
            {
                var decoration = FontDecoration.None;
                if ((Context.TextDecoration & DvTextDecoration.Underline) != 0) decoration |= FontDecoration.Underline;
                if ((Context.TextDecoration & DvTextDecoration.Overline) != 0) decoration |= FontDecoration.Overline;
                if ((Context.TextDecoration & DvTextDecoration.LineThrough) != 0) decoration |= FontDecoration.Linethrough;
                var style = Context.FontStyle == DvFontStyle.Normal ? FontStyle.Normal : FontStyle.Italic;
                // Weights are rounded down to a multiple of 100: 450 draws as 400.
                var weight = (FontWeight)(Context.FontWeight / 100 * 100);
                return new FontInfo(Context.FontFamily ?? "Arial", Context.FontSize > 0 ? Context.FontSize : 10, style, weight, decoration);
            }
        }

        /// <summary>Null when nothing is to be stroked (no colour or no width).</summary>
        private PenEx Pen
        {
            get
            {
                if (Context.Stroke == null || Context.StrokeWidth <= 0)
                    return null;
                var pen = _canvas.CreatePen(WithOpacity(Context.Stroke.Value), Context.StrokeWidth * ChartRenderer.TwipsPerPx);
                if (Context.StrokeDashArray != null && Context.StrokeDashArray.Length > 1)
                {
                    pen.DashStyle = PenStyleEx.Custom;
                    pen.DashPattern = Context.StrokeDashArray;
                }
                return pen;
            }
        }

        private BrushEx Brush => _canvas.CreateSolidBrush(Context.Fill.HasValue ? WithOpacity(Context.Fill.Value) : Color.Transparent);

        private Color WithOpacity(Color color) =>
            Context.Opacity >= 1 || Context.Opacity < 0 ? color : Color.FromArgb((int)(color.A * Context.Opacity), color);

        private static float ToDegrees(float radians) => (float)(radians * 180 / Math.PI);

        private static Vector2 ToVector(PointF p) => new Vector2(p.X, p.Y);

        private PointF ToCanvas(PointF p) =>
            new PointF(p.X * ChartRenderer.TwipsPerPx + _area.Left, p.Y * ChartRenderer.TwipsPerPx + _area.Top);

        private RectangleF ToCanvas(RectangleF r) =>
            new RectangleF(r.X * ChartRenderer.TwipsPerPx + _area.Left, r.Y * ChartRenderer.TwipsPerPx + _area.Top,
                r.Width * ChartRenderer.TwipsPerPx, r.Height * ChartRenderer.TwipsPerPx);
    }
}
