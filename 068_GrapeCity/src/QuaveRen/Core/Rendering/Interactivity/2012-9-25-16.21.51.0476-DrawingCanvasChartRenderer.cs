/*
 * Draws chart primitives given in pixel coordinates onto a drawing canvas by converting every
 * coordinate to twips (multiplying by 15) and offsetting it by the origin of the render area.
 * Callers set style properties such as stroke, fill, font, dash array and text decoration before
 * each draw call, and the pen, brush and font are rebuilt from that state on every call.
 * beginRender and endRender, and startGroup and endGroup, push and pop canvas state in pairs. A
 * group can be clipped to a rectangle that addClipRect stored earlier under an id. Text is
 * measured through the metrics provider and reported back in pixels, so measureString and
 * drawString use the same units.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Numerics;

using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    using Color = System.Drawing.Color;
    using Drawing = GrapeCity.QuaveRen.Drawing;
    using Options = GrapeCity.DataVisualization.Options;
    using TypeScript = GrapeCity.DataVisualization.TypeScript;

    /// <summary>
    /// Implements IRenderEngine over a canvas that works in twips, while every value coming through
    /// the interface is in pixels.
    /// </summary>
    internal sealed class ChartRenderEngine : IRenderEngine
    {
        /// <summary>
        /// Clip rectangles keyed by id, kept in pixel units and relative to the area; startGroup
        /// converts and offsets them only when they are applied.
        /// </summary>
        private Dictionary<string, RectangleF> _paths = new Dictionary<string, RectangleF>();
        private readonly Drawing.IDrawingCanvas _canvas;
        private readonly Drawing.ITextMetricsProvider _metricsProvider;
        /// <summary>
        /// Area in canvas units; its Left and Top are added to every converted coordinate, and
        /// beginRender clips all drawing to it.
        /// </summary>
        private readonly RectangleF _area;

        public ChartRenderEngine(Drawing.IDrawingCanvas canvas, Drawing.ITextMetricsProvider metricsProvider,
            RectangleF area)
        {
            _canvas = canvas;
            _metricsProvider = metricsProvider;
            _area = area;
        }

        public TypeScript.Number devicePixelRatio { get; set; }

        public Options.FontStyle fontStyle { get; set; }

        /// <summary>
        /// Must stay an integer string, because fontWeight1 parses it with int.Parse.
        /// </summary>
        public TypeScript.String fontWeight { get; set; } = (TypeScript.String)"400";

        public TypeScript.String fontFamily { get; set; }

        public TypeScript.String fontSize { get; set; }

        public TypeScript.String textFill { get; set; }

        public TypeScript.String strokeDasharray { get; set; }

        public TypeScript.Number strokeWidth { get; set; }

        public dynamic stroke { get; set; }

        public dynamic fill { get; set; }

        public TypeScript.Number opacity { get; set; }

        public Options.ITextDecorationOption textDecoration { get; set; }

        public void beginRender()
        {
            // The state pushed here is what endRender pops, so the area clip lasts exactly for one
            // beginRender/endRender pair.
            _canvas.PushState();
            opacity = 1;
            _canvas.IntersectClip(_area);
        }

        public void endRender()
        {
            _canvas.PopState();
        }

        public void startTransform(TypeScript.Array<TypeScript.Number> transform = null)
        {
        }

        public void endTransform()
        {
        }

        public void setViewportSize(TypeScript.Number width, TypeScript.Number height)
        {


        }

        public void addClipRect(Rect clipRect, TypeScript.String id)
        {
            // The first rectangle registered under an id wins; a later call with the same id is
            // ignored rather than replacing it.
            if (!_paths.ContainsKey(id))
                _paths.Add(id, ToRect(clipRect));
        }

        public void addClipPath(TypeScript.String clipPath, TypeScript.String id)
        {
        }

        public void startGroup(TypeScript.String className = null, TypeScript.String clipPath = null)
        {
            _canvas.PushState();
            // The state is pushed even when there is no clip or the id is unknown, so every
            // startGroup still needs a matching endGroup.
            if (!string.IsNullOrEmpty(clipPath))
            {
                RectangleF rect;
                if (_paths.TryGetValue(clipPath, out rect))
                {
                    // For example, a stored left of 10 px with an area left of 300 gives 10*15+300
                    // = 450 twips.
                    _canvas.IntersectClip(new RectangleF(ToTwips(rect.Left) + _area.Left, ToTwips(rect.Top) + _area.Top, ToTwips(rect.Width), ToTwips(rect.Height)));
                }
            }
        }

        public void endGroup()
        {
            _canvas.PopState();
        }

        public void drawEllipse(TypeScript.Number cx, TypeScript.Number cy, TypeScript.Number rx, TypeScript.Number ry,
            TypeScript.String className = null, TypeScript.String clipPath = null,
            TypeScript.Boolean noScalingStroke = null)
        {
            // Bounding box of the ellipse: with cx=20 px and rx=5 px, left is 300-75 = 225 twips
            // plus the area left, and width is 150 twips.
            var  left = ToTwips(cx) - ToTwips(rx) + _area.Left;
            var top = ToTwips(cy) - ToTwips(ry) + _area.Top;
            var width = 2*ToTwips(rx);
            var height = 2*ToTwips(ry);
            var pen = this.pen;
            var rect = new RectangleF(left, top, width, height);
            // The fill is always painted, transparent when no fill color is set; the outline is
            // drawn only when the stroke width converts to more than zero.
            _canvas.FillEllipse(brush, rect);
            if (pen.Width > 0)
            _canvas.DrawEllipse(pen, rect);
        }

        public void drawRect(TypeScript.Number x, TypeScript.Number y, TypeScript.Number w, TypeScript.Number h,
            TypeScript.String className = null, TypeScript.String clipPath = null)
        {
            // Position is offset by the area origin, while width and height are only scaled to
            // twips.
            var left = ToTwips(x) + _area.Left;
            var top = ToTwips(y) + _area.Top;
            var width = ToTwips(w);
            var height = ToTwips(h);
            var pen = this.pen;
            var rect = new RectangleF(left, top, width, height);
            _canvas.FillRectangle(brush, rect);
            if (pen.Width> 0)
            _canvas.DrawRectangle(pen, rect);
        }

        public void drawLine(TypeScript.Number x1, TypeScript.Number y1, TypeScript.Number x2, TypeScript.Number y2,
            TypeScript.String className = null)
        {
            var pen = this.pen;
            if (pen.Width > 0)
                _canvas.DrawLine(pen, new PointF(ToTwips(x1) + _area.Left, ToTwips(y1) + _area.Top),
                new PointF(ToTwips(x2) + _area.Left, ToTwips(y2) + _area.Top));
        }

        public void drawLines(TypeScript.Array<TypeScript.Number> xs, TypeScript.Array<TypeScript.Number> ys,
            TypeScript.String className = null, TypeScript.String clipPath = null)
        {
            // The point count comes from xs, so ys must have at least as many entries.
            var points = new Options.Point[xs.Count];
            for (int i =0; i < xs.Count; i++)
            {
                points[i] = new Options.Point(xs[i], ys[i]);
            }
            var pen = this.pen;
            if (pen.Width > 0)
                _canvas.DrawLines(pen, points.Select(PointToPinTwips).ToArray());
        }


        public void drawPath(TypeScript.String path, Options.PathFillType fillType, Options.LineCap lineCap, Options.LineJoin lineJoin, TypeScript.Boolean noScalingStroke =null, TypeScript.String className = null, TypeScript.Array<TypeScript.Number> transform = null)
        {
        }

        public void drawSplines(TypeScript.Array<TypeScript.Number> xs, TypeScript.Array<TypeScript.Number> ys, TypeScript.String className = null, TypeScript.String clipPath = null)
        {
            var points = new Options.Point[xs.Count];
            for (int i = 0; i < xs.Count; i++)
            {
                points[i] = new Options.Point(xs[i], ys[i]);
            }

            // A zero-width stroke passes a null pen, so DrawAndFillPath receives only the brush.
            var pen = this.pen.Width > 0 ? this.pen : null;
            var path = new Drawing.PathEx();
            // The given points are passed to AddBeziers as they are, with the same twip conversion
            // and area offset as the other shapes.
            path.AddBeziers(points.Select(PointToPin2).ToArray());
            _canvas.DrawAndFillPath(pen, brush, path);
        }

        public void drawPolygon(TypeScript.Array<TypeScript.Number> xs, TypeScript.Array<TypeScript.Number> ys, TypeScript.String className = null, TypeScript.String clipPath = null)
        {
            var points = new Options.Point[xs.Count];
            for (int i = 0; i < xs.Count; i++)
            {
                points[i] = new Options.Point(xs[i], ys[i]);
            }

            // Converted once and reused, so the fill and the outline share the same vertices.
            var poly = points.Select(PointToPin).ToArray();
            _canvas.FillPolygon(brush, poly);

            var pen = this.pen;
            if (pen.Width > 0)
                _canvas.DrawPolygon(pen, poly);
        }

        public void drawPieSegment(TypeScript.Number cx, TypeScript.Number cy, TypeScript.Number radius, TypeScript.Number startAngle, TypeScript.Number sweepAngle, TypeScript.String className = null, TypeScript.String clipPath = null)
        {
            var pa = this.pen;
            var lw = pa.Width;
            var pen = lw > 0 ? this.pen : null;
            var path = new Drawing.PathEx();
            var g = path;
            var left = ToTwips(cx) - ToTwips(radius) + _area.Left;
            var top = ToTwips(cy) - ToTwips(radius) + _area.Top;
            float width = 2 * ToTwips(radius);
            float height = 2 * ToTwips(radius);
            // Angles arrive in radians and the arc takes degrees; for example, π/2 becomes 90.
            var startAng = (float)(startAngle * 180 / Math.PI);
            var sweepAng = (float)(sweepAngle * 180 / Math.PI);
            g.AddArc(left, top, width, height, startAng, sweepAng);
            // A full-circle sweep skips the spoke to the center, so no radius line is drawn across
            // the circle.
            if (sweepAngle < 2 * Math.PI)
            {
                path.AddLineTo(new Vector2(ToTwips(cx) + _area.Left, ToTwips(cy) + _area.Top));
            }
            path.CloseFigure();
            _canvas.DrawAndFillPath(pen, brush, path);
        }

        public void drawDonutSegment(TypeScript.Number cx, TypeScript.Number cy, TypeScript.Number radius, TypeScript.Number innerRadius, TypeScript.Number startAngle, TypeScript.Number sweepAngle, TypeScript.String className = null, TypeScript.String clipPath = null)
        {
            // An inner radius below one pixel is drawn as a plain pie slice.
            if (innerRadius >= 1)
            {
                var pa = this.pen;
                var lw = pa.Width;
                var pen = lw > 0 ? this.pen : null;
                var path = new Drawing.PathEx();

                path.AddArc(ToTwips(cx) - ToTwips(radius) + _area.Left, ToTwips(cy) - ToTwips(radius) + _area.Top, 2 * ToTwips(radius), 2 * ToTwips(radius), (float)(startAngle * 180 / Math.PI), (float)(sweepAngle * 180 / Math.PI));
                // The inner arc runs backwards from the end angle to the start angle. The path
                // therefore joins the outer arc's end to the inner arc, and CloseFigure joins the
                // inner arc's end back to the outer start, forming a ring segment.
                path.AddArc(ToTwips(cx) - ToTwips(innerRadius) + _area.Left, ToTwips(cy) - ToTwips(innerRadius) + _area.Top, 2 * ToTwips(innerRadius), 2 * ToTwips(innerRadius), (float)((startAngle + sweepAngle) * 180 / Math.PI), (float)(-sweepAngle * 180 / Math.PI));
                path.CloseFigure();
                _canvas.DrawAndFillPath(pen, brush, path);
            }
            else
            {
                drawPieSegment(cx, cy, radius, startAngle, sweepAngle);
            }
        }

        public void drawString(TypeScript.String text, Options.Point pt)
        {
            // The measured size is in pixels, so it is scaled back to twips below.
            var sz = measureString(text);
            var font = this.font;
            // pt.y is the bottom of the text box; for example, y=100 px with a 12 px text height
            // gives a top of 1500-180 = 1320 twips plus the area top.
            var rect = new RectangleF(ToTwips(pt.x) + _area.Left,
                ToTwips(pt.y) - ToTwips(sz.height) + _area.Top,
                ToTwips(sz.width), ToTwips(sz.height));

            _canvas.DrawString(text, font, textBrush, rect,
                Drawing.StringFormatEx.GetGenericTypographic);
        }

        public void drawStringRotated(TypeScript.String text, Options.Point pt, Options.Point center, TypeScript.Number angle)
        {
            var t = _canvas.Transform;
            // The three prepended steps translate to the center, rotate, and translate back, so
            // the text turns about the center point given in area pixels.
            var transform = Drawing.MatrixEx.Translate(t, ToTwips(center.x) + _area.Left, ToTwips(center.y) + _area.Top, Drawing.MatrixOrderEx.Prepend);
            transform = Drawing.MatrixEx.RotateDeg(transform, (float)(angle * 180 / Math.PI), Drawing.MatrixOrderEx.Prepend);
            transform = Drawing.MatrixEx.Translate(transform, ToTwips(-center.x) - _area.Left, ToTwips(-center.y) - _area.Top, Drawing.MatrixOrderEx.Prepend);
            // The transform is restored by assignment before PopState, so it is reset even if the
            // canvas state does not save it.
            var old = _canvas.Transform;
            _canvas.PushState();
            _canvas.Transform = transform;
            drawString(text, new Options.Point(pt.x, pt.y));
            _canvas.Transform = old;
            _canvas.PopState();
        }

        public void drawImage(IImageInfo image, TypeScript.Number x, TypeScript.Number y, TypeScript.Number w,
            TypeScript.Number h, TypeScript.Array<TypeScript.Number> matrix = null)
        {
        }

        public GrapeCity.DataVisualization.Chart.Size measureString(TypeScript.String text)
        {
            // Null text measures as zero size instead of reaching the metrics provider.
            if (text == null)
                return new GrapeCity.DataVisualization.Chart.Size(0, 0);
            // Unlimited layout width and height mean the text is measured on one line without
            // wrapping.
            var size = _metricsProvider.MeasureString(font, text,
                Drawing.StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
            return new GrapeCity.DataVisualization.Chart.Size(ToPixels(size.Width), ToPixels(size.Height));
        }
        private static RectangleF ToRect(Rect typscriptRect)
       {
            return new RectangleF((float)typscriptRect.left, (float)typscriptRect.top, (float)typscriptRect.width,
                (float)typscriptRect.height);
        }

        private float ToTwips(TypeScript.Number pixels)
        {
            // Fifteen twips per pixel, which is 1440 twips per inch divided by 96 pixels per inch.
            return (float)pixels * 15;
        }

        private float ToPixels(float twips)
        {
            return  twips / 15;
        }
        private Drawing.FontStyle fontStyle1
        {
            get
            {
                // Only italic is mapped; every other style renders as normal.
                if (fontStyle == Options.FontStyle.italic) return Drawing.FontStyle.Italic;
                return Drawing.FontStyle.Normal;
            }
        }

        private Drawing.FontDecoration fontDecoration
        {
            get
            {
                // textDecoration must be set before any font is built, because its members are
                // read here without a null check.
                Drawing.FontDecoration dec = 0;
                var any = false;
                if (this.textDecoration.lineThrough == true)
                {
                    dec |= Drawing.FontDecoration.Linethrough;
                    any = true;
                }

                if (this.textDecoration.overline == true)
                {
                    dec |= Drawing.FontDecoration.Overline;
                    any = true;
                }

                if (this.textDecoration.underline == true)
                {
                    dec |= Drawing.FontDecoration.Underline;
                    any = true;
                }

                if (any)
                {
                    dec &= (Drawing.FontDecoration) 0xFF;
                }

                return dec;
            }
        }

        private Drawing.FontWeight fontWeight1
        {
            // Integer division rounds the weight down to a multiple of 100; for example, "550"
            // becomes 500.
            get { return (Drawing.FontWeight) ((short) (int.Parse(fontWeight)/100*100)); }
        }

        private Drawing.FontInfo font
        {
            get
            {
                // fontSize must be a plain number string such as "12"; a value with a unit suffix
                // fails float.Parse.
                return new Drawing.FontInfo(fontFamily, float.Parse(fontSize, CultureInfo.InvariantCulture), fontStyle1, fontWeight1, fontDecoration);
            }
        }

        private Drawing.PenEx pen
        {
            get
            {
                // With no stroke color the pen is transparent; the width is converted to twips, so
                // a width of 1 px becomes 15.
                var p = _canvas.CreatePen(GetColor(stroke, Color.Transparent), ToTwips(strokeWidth));
                // A dash array is applied only when its text is longer than one character. For
                // example, "5,3" gives the pattern [5, 3], and those values are used without
                // conversion to twips.
                if (((object)strokeDasharray)?.ToString().Length > 1)
                {
                    p.DashStyle = Drawing.PenStyleEx.Custom;
                    p.DashPattern = strokeDasharray.split((TypeScript.String)",").Select(x => float.Parse((string)x, CultureInfo.InvariantCulture)).ToArray();
                }
                return p;
            }
        }

        private Drawing.BrushEx brush
        {
            get
            {
                // A new brush is created on every access, using the current fill color or
                // transparent.
                return _canvas.CreateSolidBrush(GetColor(fill, Color.Transparent));
            }
        }

        private Drawing.BrushEx textBrush
        {
            get
            {
                // Text defaults to black when no text fill color is set.
                return _canvas.CreateSolidBrush(GetColor(textFill, Color.Black));
            }
        }

        private static System.Drawing.Color GetColor(dynamic fill, System.Drawing.Color defaultColor)
        {

            System.Drawing.Color c = defaultColor;
            // Handles "rgba(r,g,b,a)" with the alpha as a fraction; for example,
            // "rgba(255,0,0,0.5)" gives alpha (int)(127.5) = 127 and red 255. The value is cast to
            // string, so it must be a string.
            if (((string)fill).IndexOf("rgba", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                var parts = ((string) fill).Replace("(", "").Replace(")", "").Replace("rgba", "").Split(',');
                c = Color.FromArgb((int)(255 * double.Parse(parts[3], CultureInfo.InvariantCulture)), int.Parse(parts[0]),
                    int.Parse(parts[1]), int.Parse(parts[2]));
            }
            else
            {
                // "none" keeps the default color; any other string goes through the HTML color
                // parser.
                if (((string) fill) != "none")
                {
                    c = HtmlColorParser.FromHtml((string) fill);
                }
            }
            return c;
        }

        /// <summary>
        /// Converts a pixel point to canvas twips offset by the area origin; PointToPin2 and
        /// PointToPinTwips apply the same conversion for other result types.
        /// </summary>
        private System.Drawing.PointF PointToPin(Options.Point p)
        {
            return new PointF(ToTwips(p.x) + _area.Left, ToTwips(p.y) + _area.Top);
        }
        private Vector2 PointToPin2(Options.Point p)
        {
            return  new Vector2(ToTwips(p.x) + _area.Left, ToTwips(p.y) + _area.Top);
        }
        private System.Drawing.PointF PointToPinTwips(Options.Point p)
        {
            return new System.Drawing.PointF(ToTwips(p.x) + _area.Left, ToTwips(p.y) + _area.Top);
        }
    }
}
