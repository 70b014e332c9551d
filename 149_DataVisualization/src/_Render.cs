/*
 * Implements the chart's render interface by forwarding to a pluggable render engine. It converts
 * CSS-style strings (colors, sizes, weights, dash arrays) to and from the engine's native values.
 * Style properties read and write the engine's Context directly. Draw methods first apply an
 * optional style object through Utils._applyStyle and then call the matching engine primitive with
 * float coordinates. With a null engine, every engine-backed member does nothing and returns NaN,
 * null or an empty value. Multi-line text and transforms go through helper renderers built over
 * this same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataVisualization.options;
using DataVisualization.core;

namespace DataVisualization
{
    class _Render : IRender
    {
        /// <summary>
        /// May be null; every member that touches the engine checks it first.
        /// </summary>
        DataVisualization.RenderEngine.IRenderEngine __renderEngine;
        
        public _Render(DataVisualization.RenderEngine.IRenderEngine renderEngine)
        {
            __renderEngine = renderEngine;

            // The helpers are given this instance rather than the engine.
            __stringRender = new _StringRender(this);
            __transformRender = new _TransformRender(this);
            
        }

        

        /// <summary>
        /// Always null for this renderer.
        /// </summary>
        public Element element { get { return null; } }
        /// <summary>
        /// Without an engine, reads return NaN and writes are dropped; the other numeric properties
        /// follow the same pattern.
        /// </summary>
        public double opacity {
            get
            {
                if (__renderEngine != null)
                {
                    return __renderEngine.Context.Opacity;
                }

                return Double.NaN;
            }
            set
            {
                if (__renderEngine != null)
                {
                    __renderEngine.Context.Opacity =(float) value;
                }
            }
        }
        public object fill
        {
            get
            {
                if (__renderEngine != null)
                {
                    return GetCSSColor(__renderEngine.Context.Fill);
                }
                return null;
            }
            set
            {
                if (__renderEngine != null)
                {
                    // value must be non-null, since GetColor calls ToString on it. An unparseable
                    // color stores null, which later reads back as none.
                    __renderEngine.Context.Fill = this.GetColor(value);
                }
            }
        }
        public string stroke
        {
            get
            {
                if (__renderEngine != null)
                {
                    return GetCSSColor(__renderEngine.Context.Stroke);
                }
                return null;
            }
            set
            {
                if (__renderEngine != null)
                {
                    // Uses the same conversion as fill, but the setter takes a string.
                    __renderEngine.Context.Stroke = this.GetColor(value);
                }
            }
        }
        public double strokeWidth
        {
            get
            {
                if (__renderEngine != null)
                {
                    return __renderEngine.Context.StrokeWidth;
                }
                return Double.NaN;
            }
            set
            {
                if (__renderEngine != null)
                {
                    __renderEngine.Context.StrokeWidth = (float)value;
                }
            }
        }
        public string strokeDasharray
        {
            get
            {
                // Returns null when the engine has no dash array.
                if (__renderEngine!=null&&__renderEngine.Context.StrokeDashArray != null)
                {
                    return this.GetCSSDashArray(__renderEngine.Context.StrokeDashArray);
                }
                return null;
            }
            set
            {
                // A null value is ignored and keeps the current dash pattern.
                if (__renderEngine != null&&value!=null)
                {
                    float[] dashArray = this.GetDashArray(value);
                    __renderEngine.Context.StrokeDashArray = dashArray;
                }
            }
        }
        /// <summary>
        /// CSS-style weight names, lowercase with single spaces, mapped to numeric weights.
        /// GetFontWeight lowercases and trims input before the lookup, so Bold matches but semibold
        /// without the space does not.
        /// </summary>
        readonly static Dictionary<string, int> FontWeights=new Dictionary<string, int>()
        {
            {"thin",100},
            {"extra light",200},
            {"ultra light",200},
            {"light",300},
            {"normal",400},
            {"medium",500},
            {"semi bold",600},
            {"demi bold",600},
            {"bold",700},
            {"extra bold",800},
            {"ultra bold",800},
            {"black",900},
            {"heavy",900},
        };
        public string textFill
        {
            get
            {
                if (__renderEngine != null)
                {
                    // Text color is kept apart from fill and reads none when unset.
                    return GetCSSColor(__renderEngine.Context.TextFill);
                }
                return null;
            }
            set
            {
                if (__renderEngine != null)
                {
                    __renderEngine.Context.TextFill = this.GetColor(value);
                }
            }
        }
        public string fontSize
        {
            get
            {
                if (__renderEngine != null)
                {
                    // Reads back as a pixel string, so 12 becomes 12px, whatever unit was used
                    // when it was set.
                    return GetCSSFontSize(__renderEngine.Context.FontSize);
                }
                return null;
            }
            set
            {
                if (__renderEngine != null)
                {
                    // Unparseable sizes come back as NaN and leave the current size in place.
                    var sz = this.GetFontSize(value);
                    if (!float.IsNaN(sz))
                        __renderEngine.Context.FontSize = sz;
                }
            }
        }
        public string fontFamily
        {
            get
            {
                if (__renderEngine != null)
                {
                    // The family name passes through as-is with no parsing.
                    return __renderEngine.Context.FontFamily;
                }
                return null;
            }
            set
            {
                if (__renderEngine != null)
                {
                    __renderEngine.Context.FontFamily = value;
                }
            }
        }
        public object fontWeight
        {
            get
            {
                if (__renderEngine != null)
                {
                    // Returns the numeric weight as a string, not a name, so bold reads back as
                    // 700.
                    return GetCSSFontWeight(__renderEngine.Context.FontWeight);
                }
                return null;
            }
            set
            {
                if (__renderEngine != null)
                {
                    // value must be non-null. An integer string such as 600 is used as-is, a known
                    // name such as bold becomes 700, and anything else leaves the weight
                    // unchanged.
                    var fw = GetFontWeight(value.ToString());
                    if (fw != null)
                        __renderEngine.Context.FontWeight = fw.Value;
                }
            }
        }
        public FontStyle fontStyle
        {
            get
            {
                if (__renderEngine != null)
                {
                    return __renderEngine.Context.FontStyle;
                }
                // Without an engine, reads Normal.
                return FontStyle.Normal;
            }
            set
            {
                if (__renderEngine != null)
                {
                    __renderEngine.Context.FontStyle = value;
                }
            }
        }
        public ITextDecorationOption textDecoration
        {
            get
            {
                if (__renderEngine != null)
                {
                     // The engine's flags become three booleans, one per decoration.
                     return GetITextDecorationOption(__renderEngine.Context.TextDecoration);
                }
                return null;
            }
            set
            {
                if (__renderEngine != null)
                {
                    // value must be non-null; its three booleans are combined into one flags
                    // value.
                    __renderEngine.Context.TextDecoration = GetTextDecoration(value);
                }
            }
        }
        /// <summary>
        /// Not backed by the engine: reads return NaN and writes are ignored.
        /// </summary>
        public double devicePixelRatio { get { return double.NaN; } set {} }

        public void addClipRect(System.Drawing.RectangleF clipRect, string id)
        {
            if (__renderEngine != null)
            {
                __renderEngine.AddClipRect(clipRect, id);
            }
        }
        public void beginRender()
        {
            if (__renderEngine != null)
            {
                __renderEngine.BeginRender();
            }
        }
        /// <summary>
        /// Transform calls go to the transform helper and do no engine check here.
        /// </summary>
        public void beginTransform()
        {
            this.__transformRender.begin();
        }

        public void drawDonutSegment(double cx, double cy, double radius, double innerRadius, double startAngle, double sweepAngle, string className = "", object style = null, string clipPath="")
        {
            if (__renderEngine != null)
            {
                // The style is applied to this renderer before the engine call, and the geometry
                // is passed as given, narrowed to float.
                if ((style != null))
                {
                    Utils._applyStyle((IRender)this, (object)style);
                }
                __renderEngine.DrawDonutSegment((float)cx, (float)cy, (float)radius, (float)innerRadius, (float)startAngle, (float)sweepAngle);
            }
        }

        public void drawEllipse(double cx, double cy, double rx, double ry, string className = "", object style = null)
        {
            if (__renderEngine!=null)
            {
                // Any NaN or infinite value drops the whole ellipse before the style is applied,
                // so a skipped shape does not touch the context state.
                if (double.IsNaN(cx) || double.IsInfinity(cx) || double.IsNaN(cy) || double.IsInfinity(cy)
                    || double.IsNaN(rx) || double.IsInfinity(rx) || double.IsNaN(ry) || double.IsInfinity(ry))
                {
                    return;
                }
                if (style != null)
                {
                    Utils._applyStyle((IRender)this, (object)style);
                }
                __renderEngine.DrawEllipse((float)cx, (float)cy, (float)rx, (float)ry);
            }
        }
        public void drawImage(string imageHref, double x, double y, double w, double h)
        {
            if (__renderEngine != null)
            {
                // No style or finite-value handling; the image reference goes to the engine
                // unchanged.
                __renderEngine.DrawImage(imageHref, (float)x, (float)y, (float)w, (float)h);
            }
        }

        public void drawLine(double x1, double y1, double x2, double y2, string className = "", object style = null)
        {
            if (__renderEngine!=null)
            {
                if (double.IsNaN(x1) || double.IsInfinity(x1) || double.IsNaN(y1) || double.IsInfinity(y1)
                 || double.IsNaN(x2) || double.IsInfinity(x2) || double.IsNaN(y2) || double.IsInfinity(y2))
                {
                    return;
                }
                if (style != null)
                {
                    Utils._applyStyle((IRender)this, (object)style);
                }
                __renderEngine.DrawLine((float)x1, (float)y1, (float)x2, (float)y2);
            }
        }

        public void drawLines(List<double> xs, List<double> ys, string className = "", object style = null, string clipPath = "")
        {
            if (__renderEngine!=null)
            {
                // A single NaN or infinite coordinate anywhere skips the whole polyline. xs and ys
                // must be non-null.
                if (xs.Any(p => double.IsNaN(p) || double.IsInfinity(p)) || ys.Any(p => double.IsNaN(p) || double.IsInfinity(p)))
                {
                    return;
                }
                if (style != null)
                {
                    Utils._applyStyle((IRender)this, (object)style);
                }
                // Points pair xs and ys by index. When the lists differ in length, the extra
                // entries of the longer one are dropped, so 5 xs and 3 ys give 3 points.
                var pts = new System.Drawing.PointF[Math.Max(0, Math.Min(xs.Count, ys.Count))];
                for (var i = 0; i < pts.Length; i++)
                {
                    pts[i] = new System.Drawing.PointF((float)xs[i], (float)ys[i]);
                }
                __renderEngine.DrawLines(pts);
            }
        }

        public void drawMultipleStrings(string s, System.Drawing.RectangleF rectangle, string horizontalAlignment, string wrap, string className = "", string groupName = "", string style = "")
        {
            // Multi-line text is laid out by the string helper, which receives every argument
            // unchanged; this method does no engine check itself.
            __stringRender._draw(s, rectangle, horizontalAlignment, wrap, className, groupName, style);
        }

        public void drawPieSegment(double cx, double cy, double radius, double startAngle, double sweepAngle, string className = "", object style = null, string clipPath = "")
        {
            if (__renderEngine != null)
            {
                if ((style != null))
                {
                    Utils._applyStyle((IRender)this, (object)style);
                }
                // Like drawDonutSegment, no finite-value check is made before the values are
                // narrowed to float.
                __renderEngine.DrawPieSegment((float)cx, (float)cy, (float)radius, (float)startAngle, (float)sweepAngle);
            }
        }
        public void drawPolygon(List<double> xs, List<double> ys, string className = "", object style = null, string clipPath = "")
        {
            if (__renderEngine != null)
            {
                // Uses the same checks and pairing as drawLines: any non-finite coordinate skips
                // the polygon, and unmatched trailing entries are dropped.
                if (xs.Any(p => double.IsNaN(p) || double.IsInfinity(p)) || ys.Any(p => double.IsNaN(p) || double.IsInfinity(p)))
                {
                    return;
                }
                if (style != null)
                {
                    Utils._applyStyle((IRender)this, (object)style);
                }
                var pts = new System.Drawing.PointF[Math.Max(0, Math.Min(xs.Count, ys.Count))];
                for (var i = 0; i < pts.Length; i++)
                {
                    pts[i] = new System.Drawing.PointF((float)xs[i], (float)ys[i]);
                }
                __renderEngine.DrawPolygon(pts);
            }
        }
        public void drawRect(double x, double y, double w, double h, string className = "", object style = null, string clipPath = "")
        {
            if (__renderEngine!=null)
            {
                if ((style != null))
                {
                    Utils._applyStyle((IRender)this, (object)style);
                }
                // Unlike the line and ellipse methods, no finite-value check is made; values go to
                // the engine narrowed to float.
                __renderEngine.DrawRect((float)x, (float)y, (float)w, (float)h);
            }
        }
        public void drawSplines(List<double> xs, List<double> ys, string className, object style, string clipPath)
        {
            if (__renderEngine != null)
            {
                // Uses the same checks and pairing as drawLines. The engine receives the raw
                // points; no smoothing happens here.
                if (xs.Any(p => double.IsNaN(p) || double.IsInfinity(p)) || ys.Any(p => double.IsNaN(p) || double.IsInfinity(p)))
                {
                    return;
                }
                if (style != null)
                {
                    Utils._applyStyle((IRender)this, (object)style);
                }
                var pts = new System.Drawing.PointF[Math.Max(0, Math.Min(xs.Count, ys.Count))];
                for (var i = 0; i < pts.Length; i++)
                {
                    pts[i] = new System.Drawing.PointF((float)xs[i], (float)ys[i]);
                }
                __renderEngine.DrawSplines(pts);
            }
        }

        public void drawString(string s, System.Drawing.PointF pt, string className = "", object style = null)
        {
            if (__renderEngine!=null)
            {
                if ((style != null))
                {
                    Utils._applyStyle((IRender)this, (object)style);
                }
                // The int cast truncates the position to whole pixels, so 12.7 becomes 12 and -0.5
                // becomes 0. drawStringRotated passes its fractional point through instead.
                System.Drawing.Point point = new System.Drawing.Point((int)pt.X, (int)pt.Y);
                __renderEngine.DrawString(s, point);
            }
        }
        public void drawStringRotated(string label, System.Drawing.PointF pt, System.Drawing.PointF center, double angle, string className = "", object style = null)
        {
            if ( __renderEngine!=null)
            {
                if ((style != null))
                {
                    Utils._applyStyle((IRender)this, (object)style);
                }
                // pt and center pass through unchanged; only the angle is narrowed to float.
                __renderEngine.DrawStringRotated(label, pt, center, (float)angle);
            }
        }
        public void endGroup()
        {
            if(__renderEngine != null)
            {
                __renderEngine.EndGroup();
            }
        }
        public void endRender()
        {
            if(__renderEngine != null)
            {
                __renderEngine.EndRender();
            }
        }
        public System.Drawing.SizeF measureMultipleStrings(string s, double width, string wrap, string className = "", string groupName = "", string style = "")
        {
            // Measurement is delegated to the string helper with every argument unchanged.
            return __stringRender._measure(s, width, wrap, className, groupName, style);
        }
        public System.Drawing.SizeF measureString(string s, string className = "", string groupName = "", object style = null)
        {
            if (__renderEngine!=null)
            {
                // Measures with whatever font the engine context holds at the time. Without an
                // engine, the result is an empty 0 by 0 size.
                return __renderEngine.MeasureString(s);
            }

            return System.Drawing.SizeF.Empty;
        }
        public void restoreTransform()
        {
            this.__transformRender.restore();
        }
        public void setViewportSize(double width, double height)
        {
            if (__renderEngine != null)
            {
                __renderEngine.SetViewportSize((float)width, (float)height);
            }
        }
        public void startGroup(string className, string clipPath="" ,bool createTransform=false)
        {
            if (__renderEngine!=null)
            {
                // Only className and clipPath are passed to the engine.
                __renderEngine.StartGroup(className, clipPath);
            }
        }
        private _StringRender __stringRender;
        private _TransformRender __transformRender;
        #region 私有方法
        /// <summary>
        /// Converts a nullable color to a CSS string through _RgbaColor. Null becomes none, which
        /// the fill, stroke and textFill getters return for an unset color.
        /// </summary>
        private string GetCSSColor(System.Drawing.Color? color)
        {
            if (color.HasValue)
            {
                var cr=new _RgbaColor(color.Value.R, color.Value.G, color.Value.B, color.Value.A);
                return cr.toCss();
            }
            return "none";
        }
        /// <summary>
        /// Parses any object's string form as a CSS color. The 0-to-1 alpha is scaled to 0-255 and
        /// truncated, so 0.5 becomes 127. An empty string or an unparseable color returns null.
        /// </summary>
        private System.Drawing.Color? GetColor(Object colorObj)
        {
            String cssColor=colorObj.ToString();
            if(!String.IsNullOrEmpty(cssColor))
            {
                _RgbaColor color= _RgbaColor.fromCss(cssColor);
                if(color!=null)
                {
                    return System.Drawing.Color.FromArgb((int)(255*color.alpha),color.red,color.green,color.blue);
                }
            }
            return null;
        }

        private System.String GetCSSDashArray(float[] dots)
        {
            // Joins values with single spaces, so 5 and 2.5 give "5 2.5".
            return string.Join<float>(" ",dots);
        }
        /// <summary>
        /// Numeric runs, decimals included, are taken. For example, "5.5 2" yields 5.5 and 2, and
        /// units are dropped.
        /// </summary>
        private float[] GetDashArray(string str)
        {
            // A minus sign is never part of a match, so -3 is read as 3; .5 is accepted as 0.5.
            System.Text.RegularExpressions.Regex pixelRegex = new System.Text.RegularExpressions.Regex("([0-9]*\\.?[0-9]+)");
            System.Text.RegularExpressions.MatchCollection pixs = pixelRegex.Matches(str);
            List<float> lf=new List<float>();
            foreach (System.Text.RegularExpressions.Match it in pixs)
            {
                float item;
                if(float.TryParse(it.Value,System.Globalization.NumberStyles.Float,System.Globalization.CultureInfo.InvariantCulture,out item))
                {
                    lf.Add(item);
                }
            }
            return lf.ToArray();
        }
        private string GetCSSFontSize(float size)
        {
            return string.Format("{0}px", size);
        }
        private float GetFontSize(string str)
        {
           
            // Split keeps the captured number, so 12px yields "", "12", "" and the empty pieces
            // are filtered out. pt and em values come back as raw numbers with no conversion. A
            // bare 14 with no unit does not match and is parsed whole.
            System.Text.RegularExpressions.Regex pixelRegex = new System.Text.RegularExpressions.Regex("([0-9\\.]+)(?:px|pt|em)");
            IEnumerable<string> parts = pixelRegex.Split(str).Where(p => !string.IsNullOrEmpty(p));
            float result = 0;
            // FirstOrDefault stops at the first piece that parses, leaving its value in result
            // through the out parameter. If no piece parses, NaN is returned rather than the 0
            // left in result.
            if (!string.IsNullOrEmpty(parts
                .FirstOrDefault(p=>float.TryParse(p,out result))))
            {
                return result;
            }
            return Single.NaN;
        }
        private string GetCSSFontWeight(float size)
        {
            return size.ToString();
        }
        private int? GetFontWeight(string str)
        {
            //just parse number format
            int result;
            // int.TryParse accepts surrounding whitespace and a sign, so " 600 " is taken as a
            // number before any name lookup.
            if(int.TryParse(str,out result))
            {
                return result;
            }
            var key=str.Trim().ToLower();
            if (FontWeights.ContainsKey(key))
                return FontWeights[key];
            return null;
        }
        private ITextDecorationOption GetITextDecorationOption(TextDecoration td)
        {
            // Each flag is tested by masking, so Overline|Underline sets overline and underline
            // and leaves lineThrough false.
            ITextDecorationOption itd = new _TextDecorationOption()
            {
                overline=(td&TextDecoration.Overline)==TextDecoration.Overline,
                lineThrough=(td&TextDecoration.LineThrough)==TextDecoration.LineThrough,
                underline=(td&TextDecoration.Underline)==TextDecoration.Underline,
            };
            return itd;
        }
        private TextDecoration GetTextDecoration(ITextDecorationOption itd)
        {
            // Starting from 0 lets the conditional flags be OR-ed together as enum values; when
            // all three are false, the result is the zero value.
            TextDecoration td=0|(itd.overline?TextDecoration.Overline:0)
                | (itd.lineThrough ? TextDecoration.LineThrough : 0)
                | (itd.underline ? TextDecoration.Underline : 0);
            return td;
        }
        #endregion
    }
}
