/*
 * Provides a chart render-API plugin that answers "drawDonut" requests and a RenderEngine that
 * draws chart primitives onto an IDrawingCanvas. The chart library sets the IStyle properties on
 * the engine, then calls draw methods that read those properties at draw time to build pens,
 * brushes and fonts. Every incoming coordinate is in pixels: it is multiplied by 15 into twips and
 * offset by the top-left corner of the target area. beginRender/endRender and startGroup/endGroup
 * each push and pop canvas state, so they must be called in matched pairs.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Rendering.Tools;
using Point = GrapeCity.DataVisualization.Chart.Point;
using Size = GrapeCity.DataVisualization.Chart.Size;
using FontStyle = GrapeCity.DataVisualization.Options.FontStyle;
using ColorTranslator = GrapeCity.QuaveRen.Rendering.Tools.ColorTranslator;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary>
    /// Custom donut renderer plugin.
    /// </summary>
    internal class CustomDonutRendererPlugin : IDrawDonutRenderApi
    {
        /// <summary>
        /// Gets a current plugin api.
        /// </summary>
        public string api => "drawDonut";

        /// <summary>
        /// Gets a current plugin name.
        /// </summary>
        public string name => "CustomDonutRenderer";

        /// <summary>
        /// Gets a current plugin type.
        /// </summary>
        public string type => "RenderApi";

        /// <summary>
        /// Gets a current plugin priority.
        /// </summary>
        public double priority => 10;

        /// <summary>
        /// Implementation of IRenderApiBuilder.buildRenderApi method.
        /// </summary>
        /// <param name="api">A current build api.</param>
        /// <param name="option">Plugin option.</param>
        /// <returns>Current render api plugin.</returns>
        public IRenderApi buildRenderApi(string api, IConfigPluginOption option)
        {
            // Returns itself only when the requested api is "drawDonut"; any other api gets null,
            // so the host can look for another builder.
            if (api == this.api)
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Implementation of IDrawDonutRenderApi.drawDonut method.
        /// </summary>
        /// <param name="renderEngine">RenderEngine.</param>
        /// <param name="cx">cx coordinate of the donut center.</param>
        /// <param name="cy">cy coordinate of the donut center.</param>
        /// <param name="radius">Radius of the donut.</param>
        /// <param name="innerRadius">InnerRadius of the donut.</param>
        /// <param name="startAngle">StartAngle of the donut.</param>
        /// <param name="sweepAngle">SweepAngle of the donut.</param>
        /// <param name="clipping">Clipping area.</param>
        /// <param name="transform">Clipping transformation.</param>
        public void drawDonut(IRenderEngine renderEngine, double cx, double cy, double radius, double innerRadius, double startAngle, double sweepAngle, IRegion clipping = null, IMatrix transform = null)
        {
            ((RenderEngine)renderEngine).drawDonutSegment(cx, cy, radius, innerRadius, startAngle, sweepAngle);
        }

        /// <summary>
        /// Implementation of IQueryInterface.queryInterface method.
        /// </summary>
        /// <param name="name">Query interface name.</param>
        /// <returns>Current plugin.</returns>
        public IQueryInterface queryInterface(string name)
        {
            // Only the builder and plugin interface names resolve to this object; any other name
            // yields null.
            if (name == "IRenderApiBuilder" || name == "IPlugin")
            {
                return this;
            }
            return null;
        }
    }

    /// <summary>
    /// Draws with whatever style property values are current when each draw method is called, so
    /// callers must set style before drawing.
    /// </summary>
    internal sealed class RenderEngine : IRenderEngine, IStyle
    {
        #region IStyle implementation
        /// <summary>
        /// Parsed with int.Parse by the FontWeight property, so it must hold a whole number such as
        /// "400" or "700".
        /// </summary>
        public string fontWeight { get; set; } = "400";
        /// <summary>
        /// Converted through PageReportModel.Length each time FontInfo is built, so it must be a
        /// length that conversion accepts.
        /// </summary>
        public string fontSize { get; set; }
        public string fontFamily { get; set; }
        public FontStyle? fontStyle { get; set; }
        public string textFill { get; set; }
        public bool? textLineThrough { get; set; }
        public bool? textOverline { get; set; }
        public bool? textUnderline { get; set; }
        public double? textOpacity { get; set; }
        public string strokeDasharray { get; set; }
        public TextWritingMode? textWritingMode { get; set; }
        public double? strokeWidth { get; set; }
        /// <summary>
        /// GetColor only recognises _CssColor values here; any other value falls back to the
        /// default color (transparent for stroke and fill).
        /// </summary>
        public IColor stroke { get; set; }
        public IColor fill { get; set; }
        public bool? scalingStroke { get; set; }
        public double? strokeOpacity { get; set; }
        public double? fillOpacity { get; set; }
        #endregion

        private readonly IDrawingCanvas _canvas;
        private readonly ITextMetricsProvider _metricsProvider;
        /// <summary>
        /// Target rectangle in canvas units (twips); its Left and Top are added to every converted
        /// coordinate.
        /// </summary>
        private readonly RectangleF _area;
        /// <summary>
        /// Holds one clip region per open group that has a clip, so endGroup can drop the innermost
        /// one.
        /// </summary>
        private Stack<IRegion> _clipRegionsStack = new Stack<IRegion>();

        public RenderEngine(IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, RectangleF area)
        {
            _canvas = canvas;
            _metricsProvider = metricsProvider;
            _area = area;
        }

        /// <summary>
        /// Saves canvas state and clips drawing to the area; endRender pops that state.
        /// </summary>
        public void beginRender()
        {
            _canvas.PushState();
            _canvas.IntersectClip(_area);
        }

        public void endRender()
        {
            _canvas.PopState();
        }

        public void setViewportSize(double width, double height)
        {
        }

        /// <summary>
        /// Each call pushes canvas state, so the matching endGroup restores the previous clip and
        /// transform.
        /// </summary>
        public void startGroup(string className = null, IRegion region = null, IMatrix transform = null)
        {
            _canvas.PushState();
            if (region != null)
                _clipRegionsStack.Push(region);
            else
            {
                // A group without its own region re-pushes the enclosing clip, keeping one stack
                // entry per group for endGroup to pop; with an empty stack nothing is pushed.
                if (_clipRegionsStack.Count > 0 && region == null)
                    _clipRegionsStack.Push(_clipRegionsStack.Peek());
            }
            var clip = _clipRegionsStack.Count > 0 ? _clipRegionsStack.Peek() : null;
            // Rectangle clip is converted from pixels, e.g. left 10 px becomes 150 twips plus
            // _area.Left.
            if (clip != null && clip.type == RegionType.rectangle)
            {
                var clipRect = (_RectangleRegion)clip;
                var clipArea = new RectangleF(toTwips(clipRect.left) + _area.Left, toTwips(clipRect.top) + _area.Top, toTwips(clipRect.width), toTwips(clipRect.height));
                _canvas.IntersectClip(clipArea);
            }
            // Path clip is scaled by 15, the same pixel-to-twip factor, then moved to the area
            // origin.
            if (clip != null && clip.type == RegionType.path)
            {
                var path = (_Path)((_PathRegion)clip).path;
                var pathEx = PathBuilder.FromString(path.expression, "scale(15,15)");
                pathEx.Translate(_area.X, _area.Y);
                _canvas.IntersectClip(pathEx);
            }
            // values[0..3] are the linear part and values[4..5] the pixel offset, converted to
            // twips; m is wrapped between translations by the area origin so the chart transform
            // acts in the area's own coordinate space.
            if (transform != null)
            {
                var newTransform = _canvas.Transform;
                var m = new Matrix3x2(
                    (float)transform.values[0], (float)transform.values[1],
                    (float)transform.values[2], (float)transform.values[3],
                    toTwips(transform.values[4]), toTwips(transform.values[5]));
                newTransform = newTransform.Translate(_area.Left, _area.Top, MatrixOrderEx.Prepend);
                newTransform = m * newTransform;
                newTransform = newTransform.Translate(-_area.Left, -_area.Top, MatrixOrderEx.Prepend);
                _canvas.Transform = newTransform;
            }
        }

        /// <summary>
        /// Pops the clip entry only if one exists, since startGroup with an empty stack and no
        /// region pushed none.
        /// </summary>
        public void endGroup()
        {
            if (_clipRegionsStack.Count > 0)
                _clipRegionsStack.Pop();
            _canvas.PopState();
        }

        /// <summary>
        /// Pushes its own state so the optional transform affects only this ellipse; bounds are
        /// center minus radius, e.g. cx 20, rx 5 gives x = 300 - 75 + _area.Left and width 150.
        /// </summary>
        public void drawEllipse(double cx, double cy, double rx, double ry, IRegion region = null, IMatrix transform = null)
        {
            _canvas.PushState();
            if (transform != null)
            {
                var newTransform = _canvas.Transform;
                var m = new Matrix3x2(
                    (float)transform.values[0], (float)transform.values[1],
                    (float)transform.values[2], (float)transform.values[3],
                    toTwips(transform.values[4]), toTwips(transform.values[5]));
                newTransform = newTransform.Translate(_area.Left, _area.Top, MatrixOrderEx.Prepend);
                newTransform = m * newTransform;
                newTransform = newTransform.Translate(-_area.Left, -_area.Top, MatrixOrderEx.Prepend);
                _canvas.Transform = newTransform;
            }
            var rect = new RectangleF(toTwips(cx) - toTwips(rx) + _area.Left, toTwips(cy) - toTwips(ry) + _area.Top, 2 * toTwips(rx), 2 * toTwips(ry));
            // The fill is always drawn; with no fill set the brush is transparent.
            using (var brush = GetFillBrush())
                _canvas.FillEllipse(brush, rect);
            // GetPen returns null for a missing or very thin stroke, and then the outline is
            // skipped.
            var pen = GetPen();
            if (pen != null)
            {
                using (pen)
                    _canvas.DrawEllipse(pen, rect);
            }
            _canvas.PopState();
        }

        public void drawRect(double x, double y, double w, double h, IRegion region = null, IMatrix transform = null)
        {
            // x, y are the top-left corner and w, h the size, all in pixels.
            var rect = new RectangleF(toTwips(x) + _area.Left, toTwips(y) + _area.Top, toTwips(w), toTwips(h));
            using (var brush = GetFillBrush())
                _canvas.FillRectangle(brush, rect);
            var pen = GetPen();
            if (pen != null)
            {
                using (pen)
                    _canvas.DrawRectangle(pen, rect);
            }
        }

        public void drawLine(double x1, double y1, double x2, double y2, IRegion region = null, IMatrix transform = null)
        {
            var pen = GetPen();
            if (pen != null)
            {
                using (pen)
                    _canvas.DrawLine(pen, new PointF(toTwips(x1) + _area.Left, toTwips(y1) + _area.Top), new PointF(toTwips(x2) + _area.Left, toTwips(y2) + _area.Top));
            }
        }

        /// <summary>
        /// xs and ys are paired by index, so ys needs at least xs.Count entries.
        /// </summary>
        public void drawLines(List<double> xs, List<double> ys, IRegion region = null, IMatrix transform = null)
        {
            var points = new Point[xs.Count];
            for (var i = 0; i < xs.Count; i++)
            {
                points[i] = new Point(xs[i], ys[i]);
            }
            var pen = GetPen();
            if (pen != null)
            {
                using (pen)
                    _canvas.DrawLines(pen, points.Select((p) => new PointF(toTwips(p.x) + _area.Left, toTwips(p.y) + _area.Top)).ToArray());
            }
        }

        /// <summary>
        /// The multiplier of 15 matches toTwips, so path coordinates given in pixels land in twips.
        /// </summary>
        public void drawPath(IPath path, PathFillType fillType, LineCap lineCap, LineJoin lineJoin, IRegion region = null, IMatrix transform = null)
        {
            var multiplier = 15;
            var pathEx = PathBuilder.FromString(((_Path)path).expression, $"scale({multiplier},{multiplier})");
            pathEx.Translate(_area.X, _area.Y);
            // Without a pen, the path is filled but not stroked.
            using (var brush = GetFillBrush())
            using (var pen = GetPen())
                _canvas.DrawAndFillPath(pen, brush, pathEx);
        }

        /// <summary>
        /// Fills first, then outlines: three or more points draw a polygon, two draw a single line,
        /// fewer draw no outline.
        /// </summary>
        public void drawPolygon(List<double> xs, List<double> ys, IRegion region = null, IMatrix transform = null)
        {
            var points = new Point[xs.Count];
            for (var i = 0; i < xs.Count; i++)
            {
                points[i] = new Point(xs[i], ys[i]);
            }
            var pts = points.Select((p) => new PointF(toTwips(p.x) + _area.Left, toTwips(p.y) + _area.Top)).ToArray();
            using (var brush = GetFillBrush())
                _canvas.FillPolygon(brush, pts);
            var pen = GetPen();
            if (pen != null)
            {
                using (pen)
                    if (pts.Length > 2)
                        _canvas.DrawPolygon(pen, pts);
                    else if (pts.Length == 2)
                        _canvas.DrawLine(pen, pts[0], pts[1]);
            }
        }

        /// <summary>
        /// Angles arrive in radians and are converted to degrees, e.g. startAngle π/2 becomes 90.
        /// </summary>
        public void drawPieSegment(double cx, double cy, double radius, double startAngle, double sweepAngle)
        {
            using (var pen = GetPen())
            {
                var path = new PathEx();
                path.AddArc(toTwips(cx) - toTwips(radius) + _area.Left, toTwips(cy) - toTwips(radius) + _area.Top, 2 * toTwips(radius), 2 * toTwips(radius), (float)(startAngle * 180 / Math.PI), (float)(sweepAngle * 180 / Math.PI));
                // A sweep below a full turn is closed through the center to form a wedge; a full
                // circle stays a plain arc outline.
                if (sweepAngle < 2 * Math.PI)
                    path.AddLineTo(new Vector2(toTwips(cx) + _area.Left, toTwips(cy) + _area.Top));
                path.CloseFigure();
                using (var brush = GetFillBrush())
                    _canvas.DrawAndFillPath(pen, brush, path);
            }
        }

        public void drawDonutSegment(double cx, double cy, double radius, double innerRadius, double startAngle, double sweepAngle)
        {
            // An inner radius under one pixel is treated as no hole and drawn as a pie wedge.
            if (innerRadius < 1)
            {
                drawPieSegment(cx, cy, radius, startAngle, sweepAngle);
                return;
            }
            using (var pen = GetPen())
            {
                var path = new PathEx();
                path.AddArc(toTwips(cx) - toTwips(radius) + _area.Left, toTwips(cy) - toTwips(radius) + _area.Top, 2 * toTwips(radius), 2 * toTwips(radius), (float)(startAngle * 180 / Math.PI), (float)(sweepAngle * 180 / Math.PI));

                // The inner arc runs backwards from the end angle by the negative sweep, so for
                // start 0 and sweep π/2 the outer arc goes 0°→90° and the inner one 90°→0°, giving
                // one closed ring-sector outline.
                path.AddArc(toTwips(cx) - toTwips(innerRadius) + _area.Left, toTwips(cy) - toTwips(innerRadius) + _area.Top, 2 * toTwips(innerRadius), 2 * toTwips(innerRadius), (float)((startAngle + sweepAngle) * 180 / Math.PI), (float)(-sweepAngle * 180 / Math.PI));
                path.CloseFigure();
                using (var brush = GetFillBrush())
                    _canvas.DrawAndFillPath(pen, brush, path);
            }
        }

        public void drawString(string text, double x, double y, IRegion region = null, IMatrix transform = null)
        {
            // The measured size is in pixels, so it is converted again for the layout rectangle.
            var size = measureString(text);
            // Horizontal text treats y as the bottom of the text box, so the box top is y minus
            // the text height.
            var location = new RectangleF(toTwips(x) + _area.Left, toTwips(y) - toTwips(size.height) + _area.Top, toTwips(size.width), toTwips(size.height));
            var stringFormat = StringFormatEx.GetGenericTypographic;
            // Vertical text uses both vertical and right-to-left flags, and y becomes the top of
            // the box.
            if (textWritingMode == TextWritingMode.tb)
            {
                stringFormat.IsVertical = true;
                stringFormat.IsRightToLeft = textWritingMode == TextWritingMode.tb;
                location = new RectangleF(toTwips(x) + _area.Left, toTwips(y) + _area.Top, toTwips(size.width), toTwips(size.height));
            }
            using (var textBrush = GetTextBrush())
                _canvas.DrawString(text, FontInfo, textBrush, location, stringFormat);
        }

        public void drawImage(IImageInfo image, double x, double y, double w, double h, IRegion region = null, IMatrix transform = null)
        {
        }

        /// <summary>
        /// Null text measures as 0×0; otherwise the text is measured in twips with unbounded space
        /// and converted back, e.g. 300 twips wide gives 20 pixels.
        /// </summary>
        public ISize measureString(string text)
        {
            if (text == null)
            {
                return new Size(0D, 0D);
            }
            var strFormat = StringFormatEx.GetGenericTypographic;
            // The flags must match those used in drawString, or measured and drawn sizes differ.
            strFormat.IsVertical = textWritingMode == TextWritingMode.tb;
            strFormat.IsRightToLeft = textWritingMode == TextWritingMode.tb;
            var size = _metricsProvider.MeasureString(FontInfo, text, strFormat, float.MaxValue, float.MaxValue);
            return new Size(toPixels(size.Width), toPixels(size.Height));
        }

        /// <summary>
        /// Uses 15 twips per pixel (1440 twips per inch at 96 pixels per inch); every coordinate
        /// goes through this.
        /// </summary>
        private float toTwips(double pixels)
        {
            return (float)pixels * 15;
        }

        private float toPixels(float twips)
        {
            return twips / 15;
        }

        /// <summary>
        /// ORs in one flag for each decoration set to true; null and false both count as off.
        /// </summary>
        private FontDecoration FontDecoration
        {
            get
            {
                var decoration = FontDecoration.None;
                bool isAssigned = false;
                if (textLineThrough == true)
                {
                    decoration |= FontDecoration.Linethrough;
                    isAssigned = true;
                }
                if (textOverline == true)
                {
                    decoration |= FontDecoration.Overline;
                    isAssigned = true;
                }
                if (textUnderline == true)
                {
                    decoration |= FontDecoration.Underline;
                    isAssigned = true;
                }
                if (isAssigned)
                {
                    // When any flag was set, the combined value is masked to its low eight bits.
                    decoration &= (FontDecoration)255;
                }
                return decoration;
            }
        }

        /// <summary>
        /// Rounds the weight down to a multiple of 100 by integer division, e.g. "450" gives 400
        /// and "950" gives 900.
        /// </summary>
        private FontWeight FontWeight => (FontWeight)(short)(100 * (int.Parse(fontWeight) / 100));

        /// <summary>
        /// Any fontStyle other than normal maps to italic; null maps to normal.
        /// </summary>
        private FontInfo FontInfo => new FontInfo(fontFamily, ((PageReportModel.Length)fontSize).ToPoints(), fontStyle.HasValue && fontStyle.Value != FontStyle.normal ? QuaveRen.Drawing.FontStyle.Italic : QuaveRen.Drawing.FontStyle.Normal, FontWeight, FontDecoration);

        /// <summary>
        /// Builds the outline pen from stroke, strokeOpacity, strokeWidth and strokeDasharray.
        /// </summary>
        private PenEx GetPen()
        {
            var c = GetColor(stroke, Color.Transparent, strokeOpacity);
            var width = toTwips(strokeWidth.GetValueOrDefault());
            // A null strokeWidth becomes 0; any width of 2 twips or less (about 0.13 px) yields no
            // pen, and callers must handle null.
            if (width <= 2)
                return null;
            var pen = _canvas.CreatePen(c, width);
            // A dash array longer than one character is split on commas and parsed with the
            // current culture, e.g. "4,2" gives [4, 2]; the values are not converted to twips.
            if (strokeDasharray?.ToString().Length > 1)
            {
                pen.DashStyle = PenStyleEx.Custom;
                pen.DashPattern = strokeDasharray.Split(',').Select(x => float.Parse(x)).ToArray();
            }
            return pen;
        }

        private BrushEx GetTextBrush()
        {
            // Text color ignores any opacity and defaults to black.
            return _canvas.CreateSolidBrush(GetColor(textFill, Color.Black));
        }

        private BrushEx GetFillBrush()
        {
            // Fill defaults to transparent and is scaled by fillOpacity when set.
            return _canvas.CreateSolidBrush(GetColor(fill, Color.Transparent, fillOpacity));
        }

        /// <summary>
        /// Opacity defaults to 1 when not given; the input may be a _CssColor or a plain string,
        /// and anything else returns defaultColor.
        /// </summary>
        private static Color GetColor(object fill, Color defaultColor, double? opacity = default)
        {
            Color color = defaultColor;
            var op = opacity != null ? opacity.GetValueOrDefault() : 1;
            if (fill is _CssColor)
            {
                _CssColor fillColor = (_CssColor)fill;
                // For rgba strings the parentheses and the "rgba" prefix are stripped and the rest
                // split on commas into red, green, blue and alpha.
                if (fillColor.color.ToString().IndexOf("rgba", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    var colorstr = fillColor.color.ToString().Replace("(", "").Replace(")", "").Replace("rgba", "").Split(',');
                    // An alpha of 1 or less is a fraction, e.g. "rgba(255,0,0,0.5)" gives A = 127,
                    // and opacity is not applied; a larger alpha is read as 0–255 and scaled by
                    // opacity, e.g. 200 at opacity 0.5 gives 100.
                    if (double.Parse(colorstr[3], CultureInfo.InvariantCulture) <= 1)
                        color = System.Drawing.Color.FromArgb((int)(255 * double.Parse(colorstr[3], CultureInfo.InvariantCulture)), int.Parse(colorstr[0]), int.Parse(colorstr[1]), int.Parse(colorstr[2]));
                    else
                        color = System.Drawing.Color.FromArgb((int)(int.Parse(colorstr[3]) * op), int.Parse(colorstr[0]), int.Parse(colorstr[1]), int.Parse(colorstr[2]));
                }
                else
                {
                    // "none" keeps the default color; other strings go through FromHtml, and a
                    // given opacity scales the existing alpha, e.g. an opaque red at 0.5 gets A =
                    // 127.
                    color = fillColor.color.ToString() != "none" ? ColorTranslator.FromHtml(fillColor.color.ToString()) : color;
                    if (opacity != null)
                        color = System.Drawing.Color.FromArgb((int)(color.A * op), color.R, color.G, color.B);
                }
            }
            else if (fill is string)
            {
                // Plain string colors follow the same "none" and opacity rules as non-rgba CSS
                // colors.
                string colorHex = (string)fill as string;
                color = colorHex != null && colorHex != "none" ? ColorTranslator.FromHtml(colorHex) : color;
                if (opacity != null)
                    color = System.Drawing.Color.FromArgb((int)(color.A * op), color.R, color.G, color.B);
            }
            return color;
        }
    }
}
