/*
 * Draws chart primitives (text, paths, rectangles, lines, polylines, polygons and ellipses) onto a
 * GcGraphics surface. Colors, stroke width, dashes and font come from the style properties this
 * engine exposes as an IStyle. Each render call first reduces the current fill and stroke to
 * CSS-like strings through GetColor(IColor), skips any part whose color is empty, none or
 * transparent, and otherwise parses the string into ARGB components in the shared _opacity* or
 * _stroke* fields just before it builds the brush or pen. Gradient and pattern fills skip those
 * fields and get LinearGradientBrush, RadialGradientBrush or HatchBrush objects built from the
 * fill object. startRenderGroup and endRenderGroup must be called in pairs, because each start
 * pushes one clip entry and one saved transform and each end pops one of each, so groups nest like
 * a stack.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Text;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.Documents.Imaging;
using Color = System.Drawing.Color;
using Pen = GrapeCity.Documents.Drawing.Pen;
using SolidBrush = GrapeCity.Documents.Drawing.SolidBrush;
using IPath = GrapeCity.Documents.Drawing.IPath;
using FontStyle = GrapeCity.DataVisualization.Chart.FontStyle;
using PatternType = GrapeCity.Documents.Excel.PatternType;
using Math = System.Math; // ambiguity: the numeric functions (DataVisualization.TypeScript holds another Math)

namespace GrapeCity.Documents.Excel.PDF
{
    class PdfRenderEngine : BaseRenderEngine, IRenderEngineApi, GrapeCity.DataVisualization.Chart.IStyle
    {
        /// <summary>
        /// Target surface for all drawing; transforms and clips are set on it directly and undone
        /// by endRenderGroup.
        /// </summary>
        private readonly GcGraphics _graphics;
        /// <summary>
        /// Font source searched by family name, with fallback, whenever text is measured or drawn.
        /// </summary>
        private readonly IFontCollection _fonts;
        private DoubleRect _bounds;
        /// <summary>
        /// Transform saved by the most recent ApplyMatrix; endRenderGroup uses it only when
        /// _transforms is empty.
        /// </summary>
        private Matrix3x2 _oldTransform;
        /// <summary>
        /// One saved transform per ApplyMatrix call, popped by endRenderGroup so nested groups
        /// restore the outer transforms in reverse order.
        /// </summary>
        private readonly Stack<Matrix3x2> _transforms = new Stack<Matrix3x2>();
        /// <summary>
        /// Fill color components written by MatchColor and read right after it when a solid fill
        /// brush is built; alpha runs from 0 to 255.
        /// </summary>
        private int _opacityRed;
        private int _opacityGreen;
        private int _opacityBlue;
        private int _opacityAlpha;
        /// <summary>
        /// Stroke color components written by GetColorForStroke and read by the pen built next in
        /// the same render call.
        /// </summary>
        private int _strokeRed;
        private int _strokeGreen;
        private int _strokeBlue;
        private int _strokeAlpha;
        /// <summary>
        /// One entry per PushClip call, null when nothing was pushed on the graphics, so
        /// endRenderGroup removes exactly one entry per group and calls PopClip only for real
        /// regions.
        /// </summary>
        private readonly List<IClipRegion> _regions = new List<IClipRegion>();
        private double _overlap = 0.01;
        public PdfRenderEngine(GcGraphics graphics, IFontCollection fonts, DoubleRect bounds)
        {
            _graphics = graphics;
            _fonts = fonts;
            _bounds = bounds;
        }

        public override void beginRender()
        {
            base.beginRender();
        }

        public override void endRender()
        {
            base.endRender();
        }

        /// <summary>
        /// Hands this engine to the base class as its drawing API, so base drawing calls land on
        /// the methods below.
        /// </summary>
        protected override IRenderEngineApi _renderEngineApi()
        {
            return this;
        }

        public void setRenderViewportSize(double width, double height)
        {

        }

        /// <summary>
        /// The clip is pushed before the group's matrix is applied, and endRenderGroup undoes the
        /// two in reverse order.
        /// </summary>
        public void startRenderGroup(string name = null, IRegion clip = null, IMatrix matrix = null)
        {
            PushClip(clip);
            ApplyMatrix(matrix);
        }

        public void endRenderGroup()
        {

            // This restores the transform that the matching ApplyMatrix saved.
            _graphics.Transform = _transforms.Count > 0 ? _transforms.Pop() : _oldTransform;
            // Every PushClip added one entry, so the last entry belongs to this group; a null
            // entry means nothing was pushed and only the list shrinks.
            if (_regions.Count > 0)
            {
                if (_regions[_regions.Count - 1] != null)
                    _graphics.PopClip(_regions[_regions.Count - 1]);
                _regions.RemoveAt(_regions.Count - 1);
            }
        }

        /// <summary>
        /// Only rectangle regions become a clip; a null region or any other region type records a
        /// null placeholder so the entry count still matches the number of open groups.
        /// </summary>
        public void PushClip(IRegion region)
        {
            if (region == null)
            {
                _regions.Add(null);
                return;
            }
            // The rectangle's left, top, width and height become the clip bounds as floats.
            if (region is IRectangleRegion)
            {
                var rec = (IRectangleRegion)region;
                IClipRegion clipRegion =
                    _graphics.CreateClipRegion(new RectangleF((float)rec.left, (float)rec.top, (float)rec.width, (float)rec.height));
                _graphics.PushClip(clipRegion);
                _regions.Add(clipRegion);
            }
            else
            {
                _regions.Add(null);
            }
        }

        public void ApplyMatrix(IMatrix matrix)
        {
            // The current transform is saved even when matrix is null, so every endRenderGroup has
            // exactly one transform to pop.
            _oldTransform = _graphics.Transform;
            _transforms.Push(_oldTransform);

            if (matrix != null)
            {
                var newValues = matrix.values;
                // The six values fill M11, M12, M21, M22, M31 and M32, the last two being the
                // translation. System.Numerics uses row vectors, so with the new matrix on the
                // left it acts on points first and the existing transform after; values
                // (1,0,0,1,10,5) shift drawing inside the group by 10 and 5 in the group's own
                // coordinates.
                _graphics.Transform = new Matrix3x2((float)newValues[0], (float)newValues[1], (float)newValues[2], (float)newValues[3],
                    (float)newValues[4], (float)newValues[5]) * _graphics.Transform;
            }
        }

        /// <summary>
        /// The clip and matrix arguments are not read here; clipping and transforms come from the
        /// enclosing render group. The text box's top is placed 0.8 of the measured height above y,
        /// so a measured height of 12 puts the top at y - 9.6.
        /// </summary>
        public void renderString(string text, double x, double y, IRegion clip = null, IMatrix matrix = null)
        {

            // measureString builds the same font as CreateTextFormat, so the offset is based on
            // the text actually drawn.
            ISize size = measureString(text);
            _graphics.DrawString(text, CreateTextFormat(), new PointF((float)x, (float)(y - size.height * 0.8)));
        }

        /// <summary>
        /// Fill is drawn before stroke so the outline lies on top; lineCap and lineJoin only affect
        /// the stroke, and the path text is parsed once and shared by both.
        /// </summary>
        public void renderPath(GrapeCity.DataVisualization.Chart.IPath path, PathFillType fillRuleType, LineCap lineCap, LineJoin lineJoin,
            IRegion clip = null,
            IMatrix matrix = null)
        {
            var needDrawFill = false;
            var needDrawStroke = false;

            //draw fill
            var fill = GetColor(this.fill);
            // Gradient and pattern fills are always filled. Other fills use the reduced string
            // test.
            if (this.fill is _LinearGradientColor || this.fill is _RadialGradientColor || this.fill is _PatternColor ||
                (!string.IsNullOrEmpty(fill) && !string.Equals(fill, "none", StringComparison.OrdinalIgnoreCase) && !string.Equals(fill, "transparent", StringComparison.OrdinalIgnoreCase)))
            {
                MatchColor(fill);
                needDrawFill = true;
            }

            // draw stroke
            var strokeColor = GetColor(this.stroke);

            // A null or zero strokeWidth, or a stroke color that is empty, none or transparent,
            // turns the stroke off; every render method repeats this test.
            if (this.strokeWidth != null && this.strokeWidth != 0 && !string.IsNullOrEmpty(strokeColor) &&
                !string.Equals(strokeColor, "none", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(strokeColor, "transparent", StringComparison.OrdinalIgnoreCase))
            {
                needDrawStroke = true;
            }

            if (needDrawFill || needDrawStroke)
            {
                var drawingPath = GetDrawingPath(path.expression);

                if (needDrawFill)
                {

                    // The concrete type decides the brush.
                    if (this.fill is _LinearGradientColor)
                    {
                        // Gradient and pattern brushes are built from the fill object itself, not
                        // from the _opacity* fields.
                        _graphics.FillPath(drawingPath, GetLinearGradientBrush(this.fill as _LinearGradientColor));
                    }
                    else if (this.fill is _RadialGradientColor)
                    {
                        _graphics.FillPath(drawingPath, GetRadialGradientBrush(this.fill as _RadialGradientColor));
                    }

                    else if (this.fill is _PatternColor)
                    {
                        _graphics.FillPath(drawingPath, GetHatchBrush(this.fill as _PatternColor));
                    }

                    else
                    {
                        // Solid fill: the CSS-like string is parsed into the _opacity* fields,
                        // then the brush is built from them.
                        MatchColor(fill);
                        _graphics.FillPath(drawingPath, new SolidBrush(Color.FromArgb(_opacityAlpha, _opacityRed, _opacityGreen, _opacityBlue)));
                    }
                }

                if (needDrawStroke)
                {
                    // Fills the _stroke* fields that the pen on the next line reads.
                    GetColorForStroke(strokeColor);

                    var pen = new Pen(Color.FromArgb(_strokeAlpha, _strokeRed, _strokeGreen, _strokeBlue), (float)strokeWidth.Value);

                    // Butt maps to Flat; any value not listed leaves the pen's default cap, and
                    // the join switch below works the same way.
                    switch (lineCap)
                    {
                        case LineCap.Butt:
                            pen.LineCap = PenLineCap.Flat;
                            break;
                        case LineCap.Round:
                            pen.LineCap = PenLineCap.Round;
                            break;
                        case LineCap.Square:
                            pen.LineCap = PenLineCap.Square;
                            break;
                    }

                    switch (lineJoin)
                    {
                        case LineJoin.Bevel:
                            pen.LineJoin = PenLineJoin.Bevel;
                            break;
                        case LineJoin.Miter:
                            pen.LineJoin = PenLineJoin.Miter;
                            break;
                        case LineJoin.Round:
                            pen.LineJoin = PenLineJoin.Round;
                            break;
                    }

                    pen.DashPattern = GetPenDash();

                    _graphics.DrawPath(drawingPath, pen);

                }
            }
        }
        /// <summary>
        /// Same fill-then-stroke order as renderPath, but the pen keeps its default cap and join.
        /// </summary>
        public void renderRect(double x, double y, double width, double height, IRegion clip = null,
            IMatrix matrix = null)
        {
            //draw fill
            var fill = GetColor(this.fill);
            if (this.fill is _LinearGradientColor || this.fill is _RadialGradientColor || this.fill is _PatternColor ||
                (!string.IsNullOrEmpty(fill) && !string.Equals(fill, "none", StringComparison.OrdinalIgnoreCase) && !string.Equals(fill, "transparent", StringComparison.OrdinalIgnoreCase)))
            {
                var rectF = new RectangleF((float)x, (float)y, (float)width, (float)height);
                if (this.fill is _LinearGradientColor)
                {
                    _graphics.FillRectangle(rectF, GetLinearGradientBrush(this.fill as _LinearGradientColor));
                }
                else if (this.fill is _RadialGradientColor)
                {
                    _graphics.FillRectangle(rectF, GetRadialGradientBrush(this.fill as _RadialGradientColor));
                }

                else if (this.fill is _PatternColor)
                {
                    _graphics.FillRectangle(rectF, GetHatchBrush(this.fill as _PatternColor));
                }

                else
                {
                    MatchColor(fill);
                    _graphics.FillRectangle(rectF, new SolidBrush(Color.FromArgb(_opacityAlpha, _opacityRed, _opacityGreen, _opacityBlue)));
                }
            }

            //draw stroke
            var strokeColor = GetColor(this.stroke);
            if (this.strokeWidth != null && this.strokeWidth != 0 && !string.IsNullOrEmpty(strokeColor) && !string.Equals(strokeColor, "none", StringComparison.OrdinalIgnoreCase) && !string.Equals(strokeColor, "transparent", StringComparison.OrdinalIgnoreCase))
            {
                GetColorForStroke(strokeColor);

                var rectF = new RectangleF((float)x, (float)y, (float)width, (float)height);
                var pen = new Pen(Color.FromArgb(_strokeAlpha, _strokeRed, _strokeGreen, _strokeBlue), (float)strokeWidth.Value);
                pen.DashPattern = GetPenDash();
                _graphics.DrawRectangle(rectF, pen);
            }
        }

        /// <summary>
        /// Only the stroke is drawn; the fill settings are not read.
        /// </summary>
        public void renderLine(double x1, double y1, double x2, double y2, IRegion clip = null,
            IMatrix matrix = null)
        {
            string stroke = GetColor(this.stroke);
            if (this.strokeWidth != null && this.strokeWidth != 0
                && !string.IsNullOrEmpty(stroke) && !string.Equals(stroke, "none", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(stroke, "transparent", StringComparison.OrdinalIgnoreCase))
            {
                GetColorForStroke(stroke);
                var pen = new Pen(Color.FromArgb(_strokeAlpha, _strokeRed, _strokeGreen, _strokeBlue), (float)this.strokeWidth.Value);
                pen.DashPattern = GetPenDash();
                _graphics.DrawLine((float)x1, (float)y1, (float)x2, (float)y2, pen);
            }
        }

        /// <summary>
        /// Draws an open polyline and nothing at all if either list is empty. Points are paired by
        /// index over x.Count, so y needs at least as many items as x.
        /// </summary>
        public void renderLines(List<double> x, List<double> y, IRegion clip = null, IMatrix matrix = null)
        {

            if (x.Count > 0 && y.Count > 0)
            {
                var stroke = GetColor(this.stroke);
                if (this.strokeWidth != null && this.strokeWidth != 0 && !string.IsNullOrEmpty(stroke) &&
                    !string.Equals(stroke, "none", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(stroke, "transparent", StringComparison.OrdinalIgnoreCase))
                {
                    GetColorForStroke(stroke);
                    List<PointF> pointFs = new List<PointF>();
                    // Each x value is paired with the y value at the same index.
                    for (var index = 0; index < x.Count; index++)
                    {
                        var p = new PointF((float)x[index], (float)y[index]);
                        pointFs.Add(p);
                    }

                    var pen = new Pen(Color.FromArgb(_strokeAlpha, _strokeRed, _strokeGreen, _strokeBlue), (float)this.strokeWidth.Value);
                    pen.DashPattern = GetPenDash();
                    _graphics.DrawLines(pointFs.ToArray(), pen);
                }
            }
        }

        /// <summary>
        /// Points are paired by index over x.Count. Fills use FillMode.Alternate, the even-odd
        /// rule, so regions where a self-crossing outline overlaps itself an even number of times
        /// stay unfilled.
        /// </summary>
        public void renderPolygon(List<double> x, List<double> y, IRegion clip = null, IMatrix matrix = null)
        {
            List<PointF> points = new List<PointF>();
            for (int index = 0; index < x.Count; index++)
            {
                PointF p = new PointF((float)x[index], (float)y[index]);
                points.Add(p);
            }

            // With no points there is nothing to fill or outline.
            if (points.Count == 0)
            {
                return;
            }

            //draw fill
            var fill = GetColor(this.fill);
            if (this.fill is _LinearGradientColor || this.fill is _RadialGradientColor || this.fill is _PatternColor ||
                (!string.IsNullOrEmpty(fill) && !string.Equals(fill, "none", StringComparison.OrdinalIgnoreCase) && !string.Equals(fill, "transparent", StringComparison.OrdinalIgnoreCase)))
            {
                if (this.fill is _LinearGradientColor)
                {
                    _graphics.FillPolygon(points.ToArray(), GetLinearGradientBrush(this.fill as _LinearGradientColor),
                        FillMode.Alternate);
                }
                else if (this.fill is _RadialGradientColor)
                {
                    _graphics.FillPolygon(points.ToArray(), GetRadialGradientBrush(this.fill as _RadialGradientColor),
                        FillMode.Alternate);
                }

                else if (this.fill is _PatternColor)
                {
                    _graphics.FillPolygon(points.ToArray(), GetHatchBrush(this.fill as _PatternColor),
                        FillMode.Alternate);
                }

                else
                {
                    MatchColor(fill);
                    _graphics.FillPolygon(points.ToArray(), new SolidBrush(Color.FromArgb(_opacityAlpha, _opacityRed, _opacityGreen, _opacityBlue)), FillMode.Alternate);
                }
            }

            //draw stroke
            var strokeColor = GetColor(this.stroke);
            if (this.strokeWidth != null && this.strokeWidth != 0 && !string.IsNullOrEmpty(strokeColor) &&
                !string.Equals(strokeColor, "none", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(strokeColor, "transparent", StringComparison.OrdinalIgnoreCase))
            {
                GetColorForStroke(strokeColor);

                var pen = new Pen(Color.FromArgb(_strokeAlpha, _strokeRed, _strokeGreen, _strokeBlue), (float)this.strokeWidth.Value);
                pen.DashPattern = GetPenDash();
                _graphics.DrawPolygon(points.ToArray(), pen);
            }
        }

        /// <summary>
        /// Converts center and radii to the bounding box the graphics API expects: cx=50, cy=40,
        /// rx=20, ry=10 gives the rectangle at (30, 30) sized 40 by 20.
        /// </summary>
        public void renderEllipse(double cx, double cy, double rx, double ry, IRegion clip = null,
            IMatrix matrix = null)
        {
            var locX = (float)(cx - rx);
            var locY = (float)(cy - ry);
            var width = (float)(2 * rx);
            var height = (float)(2 * ry);
            var rectF = new RectangleF(locX, locY, width, height);

            //draw fill
            var fill = GetColor(this.fill);
            if (this.fill is _LinearGradientColor || this.fill is _RadialGradientColor || this.fill is _PatternColor ||
                (!string.IsNullOrEmpty(fill) && !string.Equals(fill, "none", StringComparison.OrdinalIgnoreCase) && !string.Equals(fill, "transparent", StringComparison.OrdinalIgnoreCase)))
            {
                if (this.fill is _LinearGradientColor)
                {
                    _graphics.FillEllipse(rectF, GetLinearGradientBrush(this.fill as _LinearGradientColor));
                }
                else if (this.fill is _RadialGradientColor)
                {
                    _graphics.FillEllipse(rectF, GetRadialGradientBrush(this.fill as _RadialGradientColor));
                }

                else if (this.fill is _PatternColor)
                {
                    _graphics.FillEllipse(rectF, GetHatchBrush(this.fill as _PatternColor));
                }

                else
                {
                    MatchColor(fill);
                    _graphics.FillEllipse(rectF, new SolidBrush(Color.FromArgb(_opacityAlpha, _opacityRed, _opacityGreen, _opacityBlue)));
                }
            }

            //draw stroke
            var strokeColor = GetColor(this.stroke);
            if (this.strokeWidth != null && this.strokeWidth != 0 && !string.IsNullOrEmpty(strokeColor) &&
                !string.Equals(strokeColor, "none", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(strokeColor, "transparent", StringComparison.OrdinalIgnoreCase))
            {
                GetColorForStroke(strokeColor);

                var pen = new Pen(Color.FromArgb(_strokeAlpha, _strokeRed, _strokeGreen, _strokeBlue), (float)this.strokeWidth.Value);
                pen.DashPattern = GetPenDash();
                _graphics.DrawEllipse(rectF, pen);
            }
        }

        public void renderImage(IImageInfo imageInfo, double x, double y, double width, double height,
            IRegion clip = null, IMatrix matrix = null)
        {

        }

        /// <summary>
        /// Builds the same TextFormat as CreateTextFormat apart from the color: kerning and
        /// ligatures off, the first family of the comma-separated fontFamily, bold only when
        /// fontWeight equals "Bold" exactly, and italic only for FontStyle.Italic.
        /// </summary>
        public override ISize measureString(string text)
        {
            TextFormat format = new TextFormat()
            {
                RecalcFontSizeForFallbackFonts = false,
                UseTypoMetrics = true,
                FontSizeInGraphicUnits = true,
                SkipNormalization = true
            };
            format.FontFeatures = new FontFeature[]
            {
                new FontFeature(FeatureTag.kern, false),
                new FontFeature(FeatureTag.liga, false)
            };

            bool italic = this.fontStyle != null && this.fontStyle == FontStyle.Italic;
            bool isBold = this.fontWeight != null && "Bold".Equals(this.fontWeight);
            format.FontBold = isBold;
            format.FontItalic = italic;
            format.Font = ViewModelRendererBase.FindFontOrFallback(_fonts,
                this.fontFamily.split(",")[0],
                isBold, italic);
            // fontSize is read through ToString, so both numbers and numeric strings parse; a null
            // or 0 value falls back to 10.
            format.FontSize = this.fontSize == null ? 0 : (float)InvariantNumber.ParseInvariant(this.fontSize.ToString(), null);
            if (format.FontSize == 0)
                format.FontSize = 10;

            var size = _graphics.MeasureString(text, format);

            // One unit is added to the measured height, and renderString's 0.8 offset is taken
            // from this padded height.
            return DrawingFactory.buildSize(size.Width, size.Height + 1);
        }

        /// <summary>
        /// Parses a CSS-like color string into the _opacity* fields. Alpha resets to 255 first, so
        /// only rgba can lower it; an empty, none or transparent color leaves all four fields as
        /// the previous call set them.
        /// </summary>
        private void MatchColor(string color)
        {
            if (!string.IsNullOrEmpty(color) && !string.Equals(color, "transparent", StringComparison.OrdinalIgnoreCase) && !string.Equals(color, "none", StringComparison.OrdinalIgnoreCase))
            {
                _opacityAlpha = 255;
                // rgba is tested before rgb because every rgba string also starts with rgb.
                // Substring skips the five characters of "rgba(" and stops before ")":
                // "rgba(89,169,211,0.5)" yields 89, 169, 211 and alpha min(0.5, 1) * 255 = 127.5,
                // truncated to 127.
                if (color.StartsWith("rgba", StringComparison.Ordinal))
                {
                    // rgba(89,169,211,0.5)
                    var rgba = color.Substring(5, color.IndexOf(")", StringComparison.Ordinal) - 5).Split(',');
                    _opacityRed = Convert.ToInt32(rgba[0]);
                    _opacityGreen = Convert.ToInt32(rgba[1]);
                    _opacityBlue = Convert.ToInt32(rgba[2]);
                    _opacityAlpha = (int)(Math.Min(InvariantNumber.ParseInvariant(rgba[3], null), 1) * 255);
                }
                else if (color.StartsWith("rgb", StringComparison.Ordinal))
                {
                    // rgb(r,g,b)
                    var rgb = color.Substring(4, color.IndexOf(")", StringComparison.Ordinal) - 4).Split(',');
                    _opacityRed = Convert.ToInt32(rgb[0]);
                    _opacityGreen = Convert.ToInt32(rgb[1]);
                    _opacityBlue = Convert.ToInt32(rgb[2]);
                }
                else
                {
                    // Any other string is read as #RRGGBB hex with its first character skipped:
                    // "#59A9D3" gives 89, 169 and 211, and anything after the sixth digit is
                    // ignored.
                    _opacityRed = Convert.ToInt32(color.Substring(1, 2), 16);
                    _opacityGreen = Convert.ToInt32(color.Substring(3, 2), 16);
                    _opacityBlue = Convert.ToInt32(color.Substring(5, 2), 16);
                }
            }
        }

        /// <summary>
        /// Maps a CSS-style angle to start and end points in a unit square centered on (0.5, 0.5).
        /// The default, which also covers 0 and any angle outside the ranges below, runs left to
        /// right from (0, 0.5) to (1, 0.5).
        /// </summary>
        private LinearGradientBrush GetLinearGradientBrush(_LinearGradientColor color)
        {
            // The % operator keeps the sign, so a negative angle stays negative and matches none
            // of the ranges, keeping the default points.
            double degree = color.degree % 360;
            double rad = degree * (float)Math.PI / 180;
            // Line through the center at angle rad: getYByTan gives the y for an x of t, and
            // getXByCot gives the x for a y of t.
            Func<double, float> getYByTan = t => (float)(Math.Tan(rad) * (t - 0.5) + 0.5);

            Func<double, float> getXByCot = t => (float)((t - 0.5) / Math.Tan(rad) + 0.5);

            var stops = color.colorStops;
            var startStop = stops[0];
            var endStop = stops[stops.Count - 1];
            // The brush starts with the first and last stop colors, then GradientStops replaces
            // them with every stop; an empty stop list throws at stops[0].
            var brush = new LinearGradientBrush(GetColor(startStop.color), GetColor(endStop.color));
            IList<GradientStop> gradientStops = new List<GradientStop>();
            foreach (var stop in color.colorStops)
            {
                // Each stop keeps its position as given, and GetColor(string) parses its color, so
                // a none or transparent stop becomes Color.Empty.
                gradientStops.Add(new GradientStop(GetColor(stop.color), (float)stop.stop));
            }

            PointF startPoint = new PointF(0, 0.5F);
            PointF endPoint = new PointF(1, 0.5F);

            // Near-horizontal angles use x = 0 and 1: at 45 degrees tan is 1, so the points are
            // (0, 0) and (1, 1); at 30 degrees they are about (0, 0.211) and (1, 0.789).
            if ((degree > 0 && degree <= 45) || (degree > 315 && degree <= 359))
            {
                float x0 = getYByTan(0);
                float x1 = getYByTan(1);
                startPoint = new PointF(0, x0);
                endPoint = new PointF(1, x1);
            }
            else if (degree > 45 && degree <= 135)
            {
                // Near-vertical angles use y = 0 and 1: at 90 degrees the tangent is huge, so the
                // gradient runs top to bottom from about (0.5, 0) to (0.5, 1).
                float y0 = getXByCot(0);
                float y1 = getXByCot(1);
                startPoint = new PointF(y0, 0);
                endPoint = new PointF(y1, 1);
            }
            else if (degree > 135 && degree <= 225)
            {
                // The opposite range swaps the ends: at 180 degrees the tangent is about 0, so the
                // gradient runs right to left from (1, 0.5) to (0, 0.5).
                float x0 = getYByTan(1);
                float x1 = getYByTan(0);
                startPoint = new PointF(1, x0);
                endPoint = new PointF(0, x1);
            }
            else if (degree > 225 && degree <= 315)
            {
                // At 270 degrees this runs bottom to top, from about (0.5, 1) to (0.5, 0).
                float y0 = getXByCot(1);
                float y1 = getXByCot(0);
                startPoint = new PointF(y0, 1);
                endPoint = new PointF(y1, 0);
            }
            brush.StartPoint = startPoint;
            brush.EndPoint = endPoint;
            brush.GradientStops = gradientStops;

            return brush;
        }

        /// <summary>
        /// Uses the same stop handling as the linear brush; center and radius stay as the brush
        /// constructor sets them.
        /// </summary>
        private RadialGradientBrush GetRadialGradientBrush(_RadialGradientColor color)
        {
            var stops = color.colorStops;
            var startStop = stops[0];
            var endStop = stops[stops.Count - 1];
            var brush = new RadialGradientBrush(GetColor(startStop.color), GetColor(endStop.color));
            IList<GradientStop> gradientStops = new List<GradientStop>();
            foreach (var stop in color.colorStops)
            {
                gradientStops.Add(new GradientStop(GetColor(stop.color), (float)stop.stop));
            }

            brush.GradientStops = gradientStops;
            return brush;
        }

        /// <summary>
        /// The foreground comes from the first pattern element's fill and the background from
        /// backgroundColor, each reduced to a string by GetColor(IColor) and then parsed by
        /// GetColor(string).
        /// </summary>
        private HatchBrush GetHatchBrush(_PatternColor color)
        {
            var brush = new HatchBrush();
            brush.ForeColor = GetColor(GetColor(color.pattern[0].style.fill));
            brush.BackColor = GetColor(GetColor(color.backgroundColor));
            var patternName = color.pattern[0].content;
            var patternMap = _ExcelNamedPatternList.defaultExcelPattern.pattern;
            // The pattern content is compared with each named Excel pattern joined by spaces, and
            // on a match its key becomes the name. Without a match the content must already be a
            // PatternType name, or Enum.Parse throws ArgumentException.
            foreach (var key in patternMap.Keys)
            {
                if (patternMap.get(key).join(" ") == patternName)
                {
                    patternName = key;
                    break;
                }
            }
            var t = (PatternType)Enum.Parse(typeof(PatternType), patternName);
            brush.Style = ViewModelRendererBase.ToHatchStyle(t);
            return brush;
        }

        /// <summary>
        /// Same parsing as MatchColor but returns the color instead of storing it. Empty, none and
        /// transparent give Color.Empty, whose ARGB value is 0; rgb and hex colors are fully
        /// opaque.
        /// </summary>
        private Color GetColor(string color)
        {
            var red = 255;
            var green = 255;
            var blue = 255;
            var alpha = 255;
            if (!string.IsNullOrEmpty(color) && !string.Equals(color, "none", StringComparison.OrdinalIgnoreCase) && !string.Equals(color, "transparent", StringComparison.OrdinalIgnoreCase))
            {
                if (color.StartsWith("rgba", StringComparison.Ordinal))
                {
                    // rgba(89,169,211,0.5)
                    var rgba = color.Substring(5, color.ToString().IndexOf(")", StringComparison.Ordinal) - 5).Split(',');
                    red = Convert.ToInt32(rgba[0]);
                    green = Convert.ToInt32(rgba[1]);
                    blue = Convert.ToInt32(rgba[2]);
                    alpha = (int)(Math.Min(InvariantNumber.ParseInvariant(rgba[3], null), 1) * 255);
                }
                else if (color.StartsWith("rgb", StringComparison.Ordinal))
                {
                    // rgb(r,g,b)
                    var rgb = color.Substring(4, color.ToString().IndexOf(")", StringComparison.Ordinal) - 4).Split(',');
                    red = Convert.ToInt32(rgb[0]);
                    green = Convert.ToInt32(rgb[1]);
                    blue = Convert.ToInt32(rgb[2]);
                }
                else
                {
                    red = Convert.ToInt32(color.Substring(1, 2), 16);
                    green = Convert.ToInt32(color.Substring(3, 2), 16);
                    blue = Convert.ToInt32(color.Substring(5, 2), 16);
                }
                return Color.FromArgb(alpha, red, green, blue);
            }
            else
                return Color.Empty;
        }

        /// <summary>
        /// Stroke counterpart of MatchColor that writes the _stroke* fields; alpha starts at 255
        /// and only rgba lowers it, and an empty, none or transparent color leaves the fields
        /// untouched.
        /// </summary>
        private void GetColorForStroke(string color)
        {
            if (!string.IsNullOrEmpty(color) && !string.Equals(color, "transparent", StringComparison.OrdinalIgnoreCase) && !string.Equals(color, "none", StringComparison.OrdinalIgnoreCase))
            {
                _strokeAlpha = 255;
                if (color.StartsWith("rgba", StringComparison.Ordinal))
                {
                    // rgba(89,169,211,0.5)
                    var rgba = color.Substring(5, color.IndexOf(")", StringComparison.Ordinal) - 5).Split(',');
                    _strokeRed = Convert.ToInt32(rgba[0]);
                    _strokeGreen = Convert.ToInt32(rgba[1]);
                    _strokeBlue = Convert.ToInt32(rgba[2]);
                    _strokeAlpha = (int)(Math.Min(InvariantNumber.ParseInvariant(rgba[3], null), 1) * 255);
                }
                else if (color.StartsWith("rgb", StringComparison.Ordinal))
                {
                    // rgb(r,g,b)
                    var rgb = color.Substring(4, color.IndexOf(")", StringComparison.Ordinal) - 4).Split(',');
                    _strokeRed = Convert.ToInt32(rgb[0]);
                    _strokeGreen = Convert.ToInt32(rgb[1]);
                    _strokeBlue = Convert.ToInt32(rgb[2]);
                }
                else
                {
                    _strokeRed = Convert.ToInt32(color.ToString().Substring(1, 2), 16);
                    _strokeGreen = Convert.ToInt32(color.ToString().Substring(3, 2), 16);
                    _strokeBlue = Convert.ToInt32(color.ToString().Substring(5, 2), 16);
                }
            }
        }

        /// <summary>
        /// The dash array is a comma-separated list of numbers. float.Parse uses the invariant
        /// culture. A null dash array means a solid line.
        /// </summary>
        private float[] GetPenDash()
        {
            if (strokeDasharray == null)
                return null;
            // For "4,2" this returns {4, 2}; an empty entry such as the one in "4,,2" makes
            // float.Parse throw FormatException.
            string[] dashArrString = this.strokeDasharray.Split(',');
            float[] dashArr = new float[dashArrString.Length];
            for (int i = 0; i < dashArrString.Length; i++)
            {
                dashArr[i] = float.Parse(dashArrString[i], CultureInfo.InvariantCulture);
            }
            return dashArr;
        }

        /// <summary>
        /// Turns a text path expression into a GcGraphics path. The expression is split on commas
        /// into elements, each parsed on its own with the token index reset, and each element is
        /// split on spaces into tokens. M and L take two numbers, A takes seven and Z none;
        /// coordinates are absolute, letters match case-insensitively and any other token is
        /// skipped. An M, L or A without all its numbers throws ArgumentOutOfRangeException.
        /// </summary>
        private IPath GetDrawingPath(string path)
        {
            var drawingPath = _graphics.CreatePath();
            var eles = path.ToString().Trim().Split(',');
            var closed = false;

            foreach (var ele in eles)
            {
                var commands = ele.Split(' ');
                List<string> items = new List<string>();
                foreach (var c in commands)
                {
                    // A number glued to a command letter is split in two, so "20Z" becomes "20"
                    // and "Z"; only upper-case M, Z, L and A are split this way.
                    if (c.Length > 1)
                    {
                        if (c.EndsWith("M") || c.EndsWith("Z") || c.EndsWith("L") || c.EndsWith("A"))
                        {
                            items.Add(c.substring(0, c.Length - 1));
                            items.Add(c.substring(c.Length - 1));
                            continue;
                        }
                    }

                    if (!string.IsNullOrEmpty(c.Trim()))
                    {
                        items.Add(c.Trim());
                    }
                }

                var i = 0;
                var x = 0.0;
                var y = 0.0;
                while (i < items.Count)
                {
                    if (string.Equals(items[i], "M", StringComparison.OrdinalIgnoreCase))
                    {
                        x = InvariantNumber.ParseInvariant(items[i + 1], null);
                        y = InvariantNumber.ParseInvariant(items[i + 2], null);
                        var point = new PointF((float)x, (float)y);
                        // Only an M at the very start of a comma-separated element, or right
                        // after a Z, begins a figure. Any other M is drawn as a line to that point.
                        if (i == 0 || string.Equals(items[i - 1], "Z", StringComparison.OrdinalIgnoreCase))
                        {
                            drawingPath.BeginFigure(point);
                        }
                        else
                        {
                            // For example "M 0 0 L 10 0 M 10 10" draws a line from (10, 0) to (10,
                            // 10) instead of starting a new figure.
                            drawingPath.AddLine(point);
                        }

                        i = i + 3;
                    }
                    else if (string.Equals(items[i], "L", StringComparison.OrdinalIgnoreCase))
                    {
                        x = InvariantNumber.ParseInvariant(items[i + 1], null);
                        y = InvariantNumber.ParseInvariant(items[i + 2], null);
                        var point = new PointF((float)x, (float)y);
                        drawingPath.AddLine(point);
                        i = i + 3;
                    }
                    else if (string.Equals(items[i], "A", StringComparison.OrdinalIgnoreCase))
                    {
                        // Size takes the first two numbers, followed by the rotation, the
                        // large-arc flag, the sweep flag and the end point; a flag of 1 or more
                        // selects Large or Clockwise, anything lower selects Small or
                        // Counterclockwise.
                        var w = InvariantNumber.ParseInvariant(items[i + 1], null);
                        var h = InvariantNumber.ParseInvariant(items[i + 2], null);
                        var rotationAngle = InvariantNumber.ParseInvariant(items[i + 3], null);
                        var largeArcFlag = InvariantNumber.ParseInvariant(items[i + 4], null);
                        var sweepFlag = InvariantNumber.ParseInvariant(items[i + 5], null);
                        var x1 = InvariantNumber.ParseInvariant(items[i + 6], null);
                        var y1 = InvariantNumber.ParseInvariant(items[i + 7], null);
                        var arc = new ArcSegment
                        {
                            RotationAngle = (float)rotationAngle,
                            SweepDirection = sweepFlag >= 1 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise,
                            Size = new SizeF((float)w, (float)h),
                            ArcSize = largeArcFlag >= 1 ? ArcSize.Large : ArcSize.Small,
                            Point = new PointF((float)x1, (float)y1)
                        };

                        drawingPath.AddArc(arc);
                        i = i + 8;
                    }
                    else if (string.Equals(items[i], "Z", StringComparison.OrdinalIgnoreCase))
                    {
                        // Z closes the current figure. The path is closed after all figures are added.
                        drawingPath.EndFigure(FigureEnd.Closed);
                        closed = true;
                        i = i + 1;
                    }
                    else
                    {
                        i = i + 1;
                    }
                }
            }

            if (closed)
                drawingPath.Close();
            return drawingPath;
        }

        /// <summary>
        /// Uses the same font settings as measureString so that measured and drawn text match, and
        /// adds ForeColor from textFill.
        /// </summary>
        private TextFormat CreateTextFormat()
        {
            TextFormat format = new TextFormat()
            {
                RecalcFontSizeForFallbackFonts = false,
                UseTypoMetrics = true,
                FontSizeInGraphicUnits = true,
                SkipNormalization = true
            };
            format.FontFeatures = new FontFeature[]
            {
                new FontFeature(FeatureTag.kern, false),
                new FontFeature(FeatureTag.liga, false)
            };

            bool italic = this.fontStyle != null && this.fontStyle == FontStyle.Italic;
            bool isBold = this.fontWeight != null && "Bold".Equals(this.fontWeight);
            format.Font = ViewModelRendererBase.FindFontOrFallback(_fonts,
                this.fontFamily.split(",")[0],
                isBold, italic);
            format.FontItalic = italic;
            format.FontBold = isBold;
            format.FontSize = this.fontSize == null ? 0 : (float)InvariantNumber.ParseInvariant(this.fontSize.ToString(), null);
            if (format.FontSize == 0)
                format.FontSize = 10;

            int red = 255;
            int green = 255;
            int blue = 255;
            int alpha = 255;
            // A null, "none" or "transparent" textFill leaves opaque white; these string compares
            // are case-sensitive, unlike the other color checks in this class.
            if(this.textFill!=null&&this.textFill.ToString() != "none" && this.textFill.ToString() != "transparent")
            {
                if (this.textFill.ToString().StartsWith("rgba", StringComparison.Ordinal))
                {
                    // rgba(89,169,211,0.5)
                    var rgba = this.textFill.ToString()
                        .Substring(5, this.textFill.ToString().IndexOf(")", StringComparison.Ordinal) - 5).Split(',');
                    red = Convert.ToInt32(rgba[0]);
                    green = Convert.ToInt32(rgba[1]);
                    blue = Convert.ToInt32(rgba[2]);
                    alpha = (int)(Math.Min(InvariantNumber.ParseInvariant(rgba[3], null), 1) * 255);
                }
                else if (this.textFill.ToString().StartsWith("rgb", StringComparison.Ordinal))
                {
                    // rgb(r,g,b)
                    var rgb = this.textFill.ToString()
                        .Substring(4, this.textFill.ToString().IndexOf(")", StringComparison.Ordinal) - 4).Split(',');
                    red = Convert.ToInt32(rgb[0]);
                    green = Convert.ToInt32(rgb[1]);
                    blue = Convert.ToInt32(rgb[2]);
                }
                else
                {
                    red = Convert.ToInt32(this.textFill.ToString().Substring(1, 2), 16);
                    green = Convert.ToInt32(this.textFill.ToString().Substring(3, 2), 16);
                    blue = Convert.ToInt32(this.textFill.ToString().Substring(5, 2), 16);
                }
            }
            format.ForeColor = Color.FromArgb(alpha, red, green, blue);
            return format;
        }

        /// <summary>
        /// Reduces any fill or stroke value to one color string: a gradient gives its first stop's
        /// color, a pattern gives its background color resolved by calling this method again, and a
        /// CSS color gives its own string. Any other type, or null, yields null, which the render
        /// methods treat as no fill or no stroke.
        /// </summary>
        private string GetColor(IColor color)
        {
            string strokeColor = null;
            if(color is ILinearGradientColor)
            {
                strokeColor = ((ILinearGradientColor)color).colorStops[0].color;
            }
            else if (color is IRadialGradientColor)
            {
                strokeColor = ((IRadialGradientColor)color).colorStops[0].color;
            }
            else if (color is IPatternColor)
            {
                strokeColor = GetColor(((IPatternColor)color).backgroundColor);
            }

            // This check comes after the chain above, so a value that is also an ICssColor ends up
            // with its own color string.
            if (color is ICssColor)
            {
                strokeColor = ((ICssColor)color).color;
            }

            return strokeColor;
        }
    }
}
