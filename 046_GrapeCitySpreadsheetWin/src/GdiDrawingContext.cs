using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;

namespace GrapeCity.Spreadsheet.Win
{
    using Brush = GrapeCity.Drawing.Brush;
    using Pen = GrapeCity.Drawing.Pen;
    using SolidColorBrush = GrapeCity.Drawing.SolidColorBrush;
    using GradientBrush = GrapeCity.Drawing.GradientBrush;
    using PatternBrush = GrapeCity.Drawing.PatternBrush;
    using ImageBrush = GrapeCity.Drawing.ImageBrush;
    using Point = GrapeCity.Drawing.Point;
    using Rectangle = GrapeCity.Drawing.Rectangle;
    using Size = GrapeCity.Drawing.Size;
    using GdiColor = System.Drawing.Color;
    using GdiFont = System.Drawing.Font;
    using GdiPen = System.Drawing.Pen;
    using Graphics = System.Drawing.Graphics;
    using PointF = System.Drawing.PointF;
    using RectangleF = System.Drawing.RectangleF;
    using StringFormat = System.Drawing.StringFormat;
    using ControlState = GrapeCity.Spreadsheet.FormControls.ControlState;
    using CheckState = GrapeCity.Spreadsheet.FormControls.CheckState;

    /// <summary>
    /// The 154 drawing surface over a GDI+ Graphics (SpreadWindowGraphics.CreateDrawingSurface): the shapes'
    /// visuals (their geometries filled and outlined, rotated and flipped, arrowheads), lines, rectangles,
    /// ellipses, borders, check boxes and text, in the graphics' pixels at the zoom. Colours are resolved through
    /// the workbook (theme, transforms); with ShowColor off they are drawn grey. Not drawn, as the PDF surface
    /// does not draw them either: built-in icons, sparklines, camera pictures (no part makes a bitmap visual);
    /// effects (shadow, glow, reflection, soft edges) and 3-D rotation are not drawn here.
    /// The graphics stays the caller's (Dispose leaves it).
    /// </summary>
    internal sealed class GdiDrawingContext : IDrawingContext, FarPoint.Win.Spread.CellType.IPaintingContext
    {
        readonly Graphics _graphics;
        readonly Workbook _workbook;

        internal GdiDrawingContext(Graphics graphics, Workbook workbook, double zoomScale)
        {
            _graphics = graphics;
            _workbook = workbook;
            ZoomScale = zoomScale;
            ShowColor = true;
            AntiAlias = true;
        }

        public bool Cacheable { get; set; }
        public bool AntiAlias { get; set; }
        public bool Stateless { get; set; }
        public Font DefaultFont { get; set; }
        public bool IsPrinting => false;
        public bool IsMeasuring => false;
        public bool ShowColor { get; set; }
        public double ZoomScale { get; }
        public double DpiX => _graphics.DpiX;
        public double DpiY => _graphics.DpiY;
        public IWorkbook Workbook => _workbook;
        public bool RightToLeft { get; set; }
        public bool Effectless { get; set; }
        public bool RetainedGraphicsMode => false;
        public Brush GroupBrush { get; set; }
        public bool SupportOutsetPen() => false;
        public void Dispose() { }

        #region colours, brushes, pens, fonts

        /// <summary>The ARGB colour as drawn: as is, or its grey (luminance) with ShowColor off.</summary>
        GdiColor Shade(int argb)
        {
            var c = GdiColor.FromArgb(argb);
            if (ShowColor)
                return c;
            int l = (c.R * 299 + c.G * 587 + c.B * 114) / 1000;
            return GdiColor.FromArgb(c.A, l, l, l);
        }

        GdiColor ToGdi(SchemeColor color) => Shade(_workbook.WorkbookSet.ColorManager.ToArgbColor(_workbook, color).ToArgb());

        /// <summary>A cell colour as drawn; automatic and empty colours draw black (the PDF surface's default line colour).</summary>
        GdiColor ToGdi(Color color) => color.IsAutoColor() || color.IsEmpty() ? Shade(unchecked((int)0xFF000000)) : Shade(_workbook.WorkbookSet.ColorManager.ToArgbColor(_workbook, color).ToArgb());

        static RectangleF ToGdi(Rectangle r) => new RectangleF((float)r.X, (float)r.Y, (float)r.Width, (float)r.Height);

        static PointF ToGdi(Point p) => new PointF((float)p.X, (float)p.Y);

        /// <summary>
        /// The GDI+ brush of a fill over <paramref name="bounds"/> (solid, gradient along its angle (path shades top to
        /// bottom), pattern as the hatch of that name (50 % when GDI+ has none), picture stretched), the colours
        /// changed by the geometry's fill mode; null for no fill.
        /// </summary>
        System.Drawing.Brush ToGdi(Brush brush, RectangleF bounds, GeometryFillMode mode)
        {
            if (brush == null || !brush.Visible || mode == GeometryFillMode.None)
                return null;
            switch (brush)
            {
                case SolidColorBrush solid:
                    return new System.Drawing.SolidBrush(ToGdi(DrawingHelper.GetFillModeColor(solid.Color, mode)));
                case GradientBrush gradient when gradient.GradientStops.Length > 1 && bounds.Width > 0 && bounds.Height > 0:
                    var stops = new List<SchemeGradientStop>(gradient.GradientStops);
                    stops.Sort();
                    var blend = new ColorBlend(stops.Count);
                    for (int i = 0; i < stops.Count; i++)
                    {
                        blend.Colors[i] = ToGdi(DrawingHelper.GetFillModeColor(stops[i].Color, mode));
                        blend.Positions[i] = i == 0 ? 0f : i == stops.Count - 1 ? 1f : (float)Math.Min(1, Math.Max(0, stops[i].Position));
                    }
                    double angle = double.IsNaN(gradient.Angle) ? 90 : gradient.Angle;
                    var linear = new LinearGradientBrush(bounds, blend.Colors[0], blend.Colors[stops.Count - 1], (float)angle, gradient.Scaled);
                    linear.InterpolationColors = blend;
                    return linear;
                case PatternBrush pattern:
                    if (!Enum.TryParse(pattern.presetType.ToString(), out HatchStyle hatch))
                        hatch = HatchStyle.Percent50;
                    return new HatchBrush(hatch, ToGdi(DrawingHelper.GetFillModeColor(pattern.foregroundColor, mode)), ToGdi(DrawingHelper.GetFillModeColor(pattern.backgroundColor, mode)));
                case ImageBrush image when image.Data != null && bounds.Width > 0 && bounds.Height > 0:
                    if (image.Data.CanSeek)
                        image.Data.Position = 0;
                    using (var picture = System.Drawing.Image.FromStream(image.Data))
                    {
                        var texture = new System.Drawing.TextureBrush(picture);
                        texture.TranslateTransform(bounds.X, bounds.Y);
                        texture.ScaleTransform(bounds.Width / picture.Width, bounds.Height / picture.Height);
                        return texture;
                    }
            }
            return null;
        }

        /// <summary>
        /// The GDI+ pen of a line: the colour of its brush (a gradient's first stop, a pattern's foreground, as the PDF
        /// surface takes them), its width in points made pixels at the zoom, dashes, joins, caps and arrowheads
        /// (head at the start, tail at the end); null for no line.
        /// </summary>
        GdiPen ToGdi(Pen pen)
        {
            if (pen == null || !pen.Visible || pen.Brush == null || pen.IsNoLine())
                return null;
            GdiColor color;
            switch (pen.Brush)
            {
                case SolidColorBrush solid: color = ToGdi(solid.Color); break;
                case GradientBrush gradient when gradient.GradientStops.Length > 0: color = ToGdi(gradient.GradientStops[0].Color); break;
                case PatternBrush pattern: color = ToGdi(pattern.foregroundColor); break;
                default: return null;
            }
            var gdiPen = new GdiPen(color, (float)(pen.Width * ZoomScale * DpiX / 72d));
            switch (pen.DashStyle)
            {
                case GrapeCity.Drawing.DashStyle.Dot:
                case GrapeCity.Drawing.DashStyle.RoundDot: gdiPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot; break;
                case GrapeCity.Drawing.DashStyle.Dash:
                case GrapeCity.Drawing.DashStyle.RoundDash:
                case GrapeCity.Drawing.DashStyle.LargeDash: gdiPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash; break;
                case GrapeCity.Drawing.DashStyle.DashDot:
                case GrapeCity.Drawing.DashStyle.RoundDashDot:
                case GrapeCity.Drawing.DashStyle.LargeDashDot: gdiPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot; break;
                case GrapeCity.Drawing.DashStyle.RoundDashDotDot:
                case GrapeCity.Drawing.DashStyle.LargeDashDotDot: gdiPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot; break;
                case GrapeCity.Drawing.DashStyle.Custom when pen.DashPattern != null && pen.DashPattern.Length > 0:
                    var pattern = new float[pen.DashPattern.Length * 2];
                    for (int i = 0; i < pen.DashPattern.Length; i++)
                    {
                        pattern[i * 2] = Math.Max(pen.DashPattern[i].DashLength, 0.01f);
                        pattern[i * 2 + 1] = Math.Max(pen.DashPattern[i].SpaceLength, 0.01f);
                    }
                    gdiPen.DashPattern = pattern;
                    break;
            }
            if (Enum.TryParse(pen.LineJoin.ToString(), out System.Drawing.Drawing2D.LineJoin join))
                gdiPen.LineJoin = join;
            if (Enum.TryParse(pen.LineCap.ToString(), out System.Drawing.Drawing2D.LineCap cap))
                gdiPen.StartCap = gdiPen.EndCap = cap;
            SetArrowhead(gdiPen, pen.LineEndHead, true);
            SetArrowhead(gdiPen, pen.LineEndTail, false);
            return gdiPen;
        }

        /// <summary>
        /// An arrowhead as the line's cap: triangle and stealth filled, arrow open, diamond and oval as GDI+'s anchors;
        /// its width and length narrow/short 2, medium 3, wide/long 5 line widths.
        /// </summary>
        static void SetArrowhead(GdiPen pen, CustomLineEnd end, bool start)
        {
            System.Drawing.Drawing2D.LineCap cap;
            switch (end.Type)
            {
                case ArrowheadStyle.Triangle:
                case ArrowheadStyle.Stealth:
                case ArrowheadStyle.Arrow:
                    float width = end.Width == ArrowheadWidth.Narrow ? 2 : end.Width == ArrowheadWidth.Wide ? 5 : 3;
                    float length = end.Length == ArrowheadLength.Short ? 2 : end.Length == ArrowheadLength.Long ? 5 : 3;
                    var arrow = new AdjustableArrowCap(width, length, end.Type != ArrowheadStyle.Arrow);
                    if (start)
                        pen.CustomStartCap = arrow;
                    else
                        pen.CustomEndCap = arrow;
                    return;
                case ArrowheadStyle.Diamond: cap = System.Drawing.Drawing2D.LineCap.DiamondAnchor; break;
                case ArrowheadStyle.Oval: cap = System.Drawing.Drawing2D.LineCap.RoundAnchor; break;
                default: return;
            }
            if (start)
                pen.StartCap = cap;
            else
                pen.EndCap = cap;
        }

        /// <summary>The GDI+ font of a font at the zoom; attributes it leaves unset come from the workbook's Normal style font.</summary>
        GdiFont ToGdi(Font font)
        {
            if (font._attributes != FontAttributes.All)
            {
                Font normal = _workbook._styles.GetNormalStyleRef()._font;
                font.Merge(ref normal, true);
            }
            return (GdiFont)FontExtension.FontCreator(font, _workbook, (float)ZoomScale, null, 0);
        }

        /// <summary>The string format of the text flags: alignment, wrapping (none without Wrap), ellipsis, vertical text.</summary>
        StringFormat ToFormat(DrawingTextFormat flags)
        {
            var format = new StringFormat();
            format.Alignment = (flags & DrawingTextFormat.HorizontalCenter) != 0 ? System.Drawing.StringAlignment.Center
                : (flags & DrawingTextFormat.HorizontalRight) != 0 ? System.Drawing.StringAlignment.Far : System.Drawing.StringAlignment.Near;
            format.LineAlignment = (flags & DrawingTextFormat.VerticalCenter) != 0 ? System.Drawing.StringAlignment.Center
                : (flags & DrawingTextFormat.VerticalBottom) != 0 ? System.Drawing.StringAlignment.Far : System.Drawing.StringAlignment.Near;
            if ((flags & DrawingTextFormat.Wrap) == 0)
                format.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;
            if ((flags & DrawingTextFormat.Ellipsis) != 0)
                format.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            if ((flags & (DrawingTextFormat.VerticalText | DrawingTextFormat.EastAsianVerticalText)) != 0)
                format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionVertical;
            if (RightToLeft)
                format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
            return format;
        }

        #endregion

        #region IPaintingContext: the grid paints the visual functions' cells through these conversions

        /// <summary>The sheet of the painted cell.</summary>
        public IWorksheet Worksheet { get; set; }
        Graphics FarPoint.Win.Spread.CellType.IPaintingContext.Graphics => _graphics;
        bool FarPoint.Win.Spread.CellType.IPaintingContext.IsGrayscale => !ShowColor;
        float FarPoint.Win.Spread.CellType.IPaintingContext.ZoomFactorIncludeDpi => (float)(ZoomScale * DpiX / 96d);
        GdiColor FarPoint.Win.Spread.CellType.IPaintingContext.ToGdiColor(SchemeColor color) => ToGdi(color);
        GdiColor FarPoint.Win.Spread.CellType.IPaintingContext.ToGdiColor(Color color) => ToGdi(color);
        System.Drawing.Brush FarPoint.Win.Spread.CellType.IPaintingContext.ToGdiBrush(Brush brush, System.Drawing.Rectangle bounds, GraphicsPath path) => ToGdi(brush, bounds, GeometryFillMode.Normal);
        GdiPen FarPoint.Win.Spread.CellType.IPaintingContext.ToGdiPen(Pen pen, System.Drawing.Rectangle bounds) => ToGdi(pen);
        GdiFont FarPoint.Win.Spread.CellType.IPaintingContext.ToGdiFont(Font font, bool unscaled) => unscaled ? (GdiFont)FontExtension.FontCreator(font, _workbook, 1f, null, 0) : ToGdi(font);

        #endregion

        #region shapes

        public IVisualShape CreateVisualShape(IShape shape, Size paintSize)
        {
            return new GdiVisualShape(shape) { Bounds = new Rectangle(default(Point), paintSize) };
        }

        /// <summary>The children are painted by their shapes (a visual here draws its own geometries only).</summary>
        public bool ShouldPaintChildren(IVisualShape geometryDrawing) => true;

        public bool IsCompatible(IVisualShape visualElement, bool includedChildren)
        {
            if (!(visualElement is GdiVisualShape))
                return false;
            if (includedChildren)
            {
                for (int i = 0; i < visualElement.ChildCount; i++)
                {
                    if (!IsCompatible(visualElement[i], true))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Draws the visual into <paramref name="rect"/>: each geometry filled (unless its fill mode is None or the
        /// rectangle is empty: a line's) and outlined when it is stroked, turned and flipped about the rectangle's
        /// centre, clipped to it when the visual asks.
        /// </summary>
        public void DrawVisualShape(IVisualShape visualShape, Rectangle rect)
        {
            var visual = (GdiVisualShape)visualShape;
            float width = (float)rect.Width, height = (float)rect.Height;
            var state = _graphics.Save();
            _graphics.SmoothingMode = AntiAlias && visual.AntiAlias ? SmoothingMode.AntiAlias : SmoothingMode.None;
            using (var transform = visual.GetTransform(width, height))
            {
                transform.Translate((float)rect.X, (float)rect.Y, MatrixOrder.Append);
                _graphics.MultiplyTransform(transform);
            }
            if (visual.ClipToBounds)
                _graphics.IntersectClip(new RectangleF(0, 0, width, height));
            var bounds = new RectangleF(0, 0, width, height);
            using (var pen = ToGdi(visual.Stroke))
            {
                foreach (var geometry in visual.Geometries)
                {
                    if (width > 0 && height > 0)
                    {
                        using (var brush = ToGdi(visual.Fill, bounds, geometry.FillMode))
                        {
                            if (brush != null)
                                _graphics.FillPath(brush, geometry.Path);
                        }
                    }
                    if (geometry.Stroke && pen != null)
                        _graphics.DrawPath(pen, geometry.Path);
                }
            }
            _graphics.Restore(state);
        }

        /// <summary>Effects are not drawn on this surface (see the class).</summary>
        public void DrawEffects(IVisualShape visualElement, Rectangle rect)
        {
        }

        /// <summary>The box of the visual's geometries, at its bounds' place.</summary>
        public Rectangle MeasureVisualShape(IVisualShape visualShape)
        {
            var visual = (GdiVisualShape)visualShape;
            RectangleF box = RectangleF.Empty;
            foreach (var geometry in visual.Geometries)
            {
                var b = geometry.Path.GetBounds();
                box = box.IsEmpty ? b : RectangleF.Union(box, b);
            }
            Rectangle bounds = visual.Bounds;
            return new Rectangle(bounds.X + box.Left, bounds.Y + box.Top, bounds.X + box.Right, bounds.Y + box.Bottom);
        }

        public void DrawRectangle(Brush brush, Pen pen, Rectangle rect)
        {
            var r = ToGdi(rect);
            using (var path = new GraphicsPath())
            {
                path.AddRectangle(r);
                FillAndDraw(brush, pen, path, r);
            }
        }

        public void DrawRoundedRectangle(Brush brush, Pen pen, Rectangle rect, double radiusX, double radiusY)
        {
            var r = ToGdi(rect);
            float w = (float)Math.Min(radiusX * 2, r.Width), h = (float)Math.Min(radiusY * 2, r.Height);
            using (var path = new GraphicsPath())
            {
                if (w <= 0 || h <= 0)
                    path.AddRectangle(r);
                else
                {
                    path.AddArc(r.Left, r.Top, w, h, 180, 90);
                    path.AddArc(r.Right - w, r.Top, w, h, 270, 90);
                    path.AddArc(r.Right - w, r.Bottom - h, w, h, 0, 90);
                    path.AddArc(r.Left, r.Bottom - h, w, h, 90, 90);
                    path.CloseFigure();
                }
                FillAndDraw(brush, pen, path, r);
            }
        }

        public void DrawEllipse(Brush brush, Pen pen, Point center, double radiusX, double radiusY)
        {
            var r = new RectangleF((float)(center.X - radiusX), (float)(center.Y - radiusY), (float)radiusX * 2, (float)radiusY * 2);
            using (var path = new GraphicsPath())
            {
                path.AddEllipse(r);
                FillAndDraw(brush, pen, path, r);
            }
        }

        void FillAndDraw(Brush brush, Pen pen, GraphicsPath path, RectangleF bounds)
        {
            using (var gdiBrush = ToGdi(brush, bounds, GeometryFillMode.Normal))
            {
                if (gdiBrush != null)
                    _graphics.FillPath(gdiBrush, path);
            }
            using (var gdiPen = ToGdi(pen))
            {
                if (gdiPen != null)
                    _graphics.DrawPath(gdiPen, path);
            }
        }

        public void DrawLine(Pen pen, Point point1, Point point2) => DrawLine(pen, point1.X, point1.Y, point2.X, point2.Y);

        public void DrawLine(Pen pen, double x, double y, double x2, double y2)
        {
            using (var gdiPen = ToGdi(pen))
            {
                if (gdiPen != null)
                    _graphics.DrawLine(gdiPen, (float)x, (float)y, (float)x2, (float)y2);
            }
        }

        /// <summary>
        /// A cell border line: widths and dashes as the PDF surface takes them (medium 2, thick 3, hair and dotted dots);
        /// double as two thin lines one pixel either side, slanted dash-dot as medium dash-dot.
        /// </summary>
        public void DrawBorder(BorderLine borderLine, double x, double y, double x2, double y2)
        {
            float width = 1f;
            var dash = System.Drawing.Drawing2D.DashStyle.Solid;
            switch (borderLine.Style)
            {
                case BorderLineStyle.Thin: break;
                case BorderLineStyle.Medium: width = 2f; break;
                case BorderLineStyle.Thick: width = 3f; break;
                case BorderLineStyle.Hair:
                case BorderLineStyle.Dotted: dash = System.Drawing.Drawing2D.DashStyle.Dot; break;
                case BorderLineStyle.Dashed: dash = System.Drawing.Drawing2D.DashStyle.Dash; break;
                case BorderLineStyle.MediumDashed: width = 2f; dash = System.Drawing.Drawing2D.DashStyle.Dash; break;
                case BorderLineStyle.DashDot: dash = System.Drawing.Drawing2D.DashStyle.DashDot; break;
                case BorderLineStyle.MediumDashDot:
                case BorderLineStyle.SlantDashDot: width = 2f; dash = System.Drawing.Drawing2D.DashStyle.DashDot; break;
                case BorderLineStyle.DashDotDot: dash = System.Drawing.Drawing2D.DashStyle.DashDotDot; break;
                case BorderLineStyle.MediumDashDotDot: width = 2f; dash = System.Drawing.Drawing2D.DashStyle.DashDotDot; break;
                case BorderLineStyle.Double: break;
                default: return;
            }
            using (var pen = new GdiPen(ToGdi(borderLine.Color), width) { DashStyle = dash })
            {
                if (borderLine.Style == BorderLineStyle.Double)
                {
                    float dx = y == y2 ? 0 : 1, dy = y == y2 ? 1 : 0;
                    _graphics.DrawLine(pen, (float)x - dx, (float)y - dy, (float)x2 - dx, (float)y2 - dy);
                    _graphics.DrawLine(pen, (float)x + dx, (float)y + dy, (float)x2 + dx, (float)y2 + dy);
                }
                else
                    _graphics.DrawLine(pen, (float)x, (float)y, (float)x2, (float)y2);
            }
        }

        public void DrawCheckBox(Rectangle rect, ControlState controlState, CheckState state)
        {
            var r = System.Drawing.Rectangle.Round(ToGdi(rect));
            var buttonState = ToButtonState(controlState) | (state == CheckState.Checked ? ButtonState.Checked : 0);
            if (state == CheckState.Indeterminate)
                ControlPaint.DrawMixedCheckBox(_graphics, r, buttonState | ButtonState.Checked);
            else
                ControlPaint.DrawCheckBox(_graphics, r, buttonState);
        }

        public void DrawOptionButton(Rectangle rect, ControlState state, bool isChecked)
        {
            ControlPaint.DrawRadioButton(_graphics, System.Drawing.Rectangle.Round(ToGdi(rect)), ToButtonState(state) | (isChecked ? ButtonState.Checked : 0));
        }

        static ButtonState ToButtonState(ControlState state)
        {
            return (state & ControlState.Disabled) != 0 ? ButtonState.Inactive : (state & ControlState.Pressed) != 0 ? ButtonState.Pushed : ButtonState.Normal;
        }

        public void DrawFocusRectangle(Rectangle rect)
        {
            ControlPaint.DrawFocusRectangle(_graphics, System.Drawing.Rectangle.Round(ToGdi(rect)));
        }

        /// <summary>The icons' images are not in the sources: nothing is drawn (as on the PDF surface).</summary>
        public void DrawIcon(BuiltInIcons builtInIcon, Rectangle rect, RectAlignment alignment, GrapeCity.Spreadsheet.Imaging.Filters.Filter[] filters)
        {
        }

        /// <summary>No part makes a drawing visual (a bitmap) for the camera's picture: none.</summary>
        public ImageBrush DrawCamera(ICamera camera, int width = 0, int height = 0) => null;

        /// <summary>Not drawn (as on the PDF surface).</summary>
        public void DrawSparkline(ISparkline sparkline, int x, int y, int width, int height)
        {
        }

        public object IntersectClip(Rectangle clipBounds)
        {
            var state = _graphics.Save();
            _graphics.IntersectClip(ToGdi(clipBounds));
            return state;
        }

        public void RestoreClip(object clipObj)
        {
            _graphics.Restore((GraphicsState)clipObj);
        }

        #endregion

        #region text

        /// <summary>
        /// Draws the text in the font (at the zoom, in its colour) by the flags; <paramref name="rotation"/> in degrees,
        /// counter-clockwise, about the rectangle's centre.
        /// </summary>
        public void DrawText(string value, Font font, Rectangle rect, DrawingTextFormat drawingTextFormat = DrawingTextFormat.None, double rotation = 0.0)
        {
            if (string.IsNullOrEmpty(value))
                return;
            var r = ToGdi(rect);
            using (var gdiFont = ToGdi(font))
            using (var brush = new System.Drawing.SolidBrush(ToGdi(font.Color)))
            using (var format = ToFormat(drawingTextFormat))
            {
                if (rotation == 0)
                {
                    _graphics.DrawString(value, gdiFont, brush, r, format);
                    return;
                }
                var state = _graphics.Save();
                _graphics.TranslateTransform(r.X + r.Width / 2, r.Y + r.Height / 2);
                _graphics.RotateTransform(-(float)rotation);
                _graphics.DrawString(value, gdiFont, brush, new RectangleF(-r.Width / 2, -r.Height / 2, r.Width, r.Height), format);
                _graphics.Restore(state);
            }
        }

        /// <summary>Rich text is drawn in the font its runs share (GetCommonFont), the surface's default font when it has no runs.</summary>
        public void DrawText(RichText richText, Rectangle rect, DrawingTextFormat drawingTextFormat = DrawingTextFormat.None)
        {
            if (richText != null)
                DrawText(richText.Text, richText.RunCount > 0 ? richText.GetCommonFont(_workbook) : DefaultFont, rect, drawingTextFormat);
        }

        /// <summary>
        /// A shape's text: its paragraphs one under the other, each in its first run's format (the paragraph's default
        /// format when it has no run) and alignment, wrapped to the width unless the body does not wrap, the block
        /// placed at the body's anchor (top, middle, bottom).
        /// </summary>
        public void DrawText(TextDocument text, Rectangle rect)
        {
            var r = ToGdi(rect);
            var lines = Layout(text, null, r.Width, out float height);
            VerticalAnchor anchor = text?.BodyProperties?.VerticalAnchor ?? VerticalAnchor.Top;
            float y = anchor == VerticalAnchor.Middle ? r.Y + (r.Height - height) / 2 : anchor == VerticalAnchor.Bottom ? r.Bottom - height : r.Y;
            foreach (var line in lines)
            {
                using (var gdiFont = ToGdi(line.Font))
                using (var brush = new System.Drawing.SolidBrush(ToGdi(line.Font.Color)))
                using (var format = ToFormat(line.Flags))
                    _graphics.DrawString(line.Text, gdiFont, brush, new RectangleF(r.X, y, r.Width, line.Height), format);
                y += line.Height;
            }
        }

        struct TextLine
        {
            public string Text;
            public Font Font;
            public DrawingTextFormat Flags;
            public float Height;
        }

        /// <summary>The lines DrawText(TextDocument) draws and their measured heights (an empty paragraph one line of its font).</summary>
        List<TextLine> Layout(TextDocument text, TextFormat baseFormat, float width, out float height)
        {
            var lines = new List<TextLine>();
            height = 0;
            if (text == null)
                return lines;
            bool wrap = text.BodyProperties == null || text.BodyProperties.IsWrapEnabled();
            for (int i = 0; i < text.ParagraphCount; i++)
            {
                TextParagraph paragraph = text[i];
                var builder = new StringBuilder();
                TextFormat first = null;
                // A paragraph without runs gives its whole text as run 0 (in its end-of-paragraph format).
                for (int j = 0; j < Math.Max(paragraph.TextRunCount, 1); j++)
                {
                    builder.Append(paragraph.GetTextRun(j, out TextFormat format));
                    if (j == 0)
                        first = format;
                }
                first = first ?? paragraph.DefaultFormat ?? baseFormat;
                Font font = first != null ? first.ToFont(_workbook) : DefaultFont;
                DrawingTextFormat flags = wrap ? DrawingTextFormat.Wrap : DrawingTextFormat.None;
                if (paragraph.TextAlign == TextAlign.Center)
                    flags |= DrawingTextFormat.HorizontalCenter;
                else if (paragraph.TextAlign == TextAlign.Right)
                    flags |= DrawingTextFormat.HorizontalRight;
                string value = builder.ToString();
                float lineHeight = (float)MeasureText(value.Length == 0 ? " " : value, font, new Size(wrap ? width : 0, 0), flags).Height;
                lines.Add(new TextLine { Text = value, Font = font, Flags = flags, Height = lineHeight });
                height += lineHeight;
            }
            return lines;
        }

        /// <summary>
        /// The size of the text in the font by the flags, within <paramref name="size"/>'s width when it is positive
        /// (no limit else); a rotated text's upright box.
        /// </summary>
        public Size MeasureText(string str, Font font, Size size, DrawingTextFormat drawingTextFormat = DrawingTextFormat.None, double rotation = 0.0)
        {
            if (string.IsNullOrEmpty(str))
                return new Size(0, 0);
            using (var gdiFont = ToGdi(font))
            using (var format = ToFormat(drawingTextFormat))
            {
                var measured = _graphics.MeasureString(str, gdiFont, new System.Drawing.SizeF(size.Width > 0 ? (float)size.Width : 0, 0), format);
                if (rotation == 0)
                    return new Size(measured.Width, measured.Height);
                double angle = rotation * Math.PI / 180, cos = Math.Abs(Math.Cos(angle)), sin = Math.Abs(Math.Sin(angle));
                return new Size(measured.Width * cos + measured.Height * sin, measured.Width * sin + measured.Height * cos);
            }
        }

        public Size MeasureText(RichText richText, Font baseFont, Size size, bool wordWrap)
        {
            return MeasureText(richText?.Text, richText != null && richText.RunCount > 0 ? richText.GetCommonFont(_workbook) : baseFont, size, wordWrap ? DrawingTextFormat.Wrap : DrawingTextFormat.None);
        }

        /// <summary>The size of the paragraphs as DrawText lays them (the widest line, the heights added); empty text one line high, 0 wide.</summary>
        public Size MeasureText(TextDocument text, TextFormat baseFormat, Size size, bool wrapByCharacter = true)
        {
            float width = 0;
            var lines = Layout(text, baseFormat, (float)size.Width, out float height);
            foreach (var line in lines)
                width = Math.Max(width, (float)MeasureText(line.Text, line.Font, size, line.Flags).Width);
            if (lines.Count == 0)
                height = (float)MeasureText(" ", baseFormat != null ? baseFormat.ToFont(_workbook) : DefaultFont, size).Height;
            return new Size(width, height);
        }

        /// <summary>The margins around a cell's text: 0.1979 of the height of a line of the font on each side (as the PDF surface).</summary>
        public Rectangle GetAutoMargins(Font font)
        {
            double m = MeasureText("Ag", font, new Size(0, 0)).Height * 0.19791666666666666;
            return new Rectangle(m, m, m, m);
        }

        /// <summary>
        /// As WindowsGraphics' rule: the General-format text of a number that fits <paramref name="renderWidth"/> in the
        /// format's font, at most 11 characters (12 with a minus sign), with fewer significant digits until it fits; null
        /// when the value is no number or no form fits.
        /// </summary>
        public string GetAutoNumberFormatText(object value, double renderWidth, TextFormat textFormat)
        {
            if (!(value is double number))
                return null;
            Font font = textFormat != null ? textFormat.ToFont(_workbook) : DefaultFont;
            int maxLength = number < 0 ? 12 : 11;
            for (int digits = 11; digits >= 1; digits--)
            {
                string text = number.ToString("G" + digits.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.CurrentCulture);
                if (text.Length <= maxLength && MeasureText(text, font, new Size(0, 0)).Width <= renderWidth)
                    return text;
            }
            return null;
        }

        #endregion
    }

    /// <summary>
    /// A shape's visual on the GDI+ surface: its geometries (paths in the shape's own pixels from 0,0), fill, line
    /// and the rotation and flips relative to its parent (as the PDF visual takes them).
    /// </summary>
    internal sealed class GdiVisualShape : IVisualShape
    {
        readonly List<GdiGeometry> _geometries = new List<GdiGeometry>();
        readonly List<IVisualShape> _children = new List<IVisualShape>(0);
        readonly Shape _shape;
        internal bool FlipH;
        internal bool FlipV;
        internal double Rotation;

        internal GdiVisualShape(IShape shape)
        {
            _shape = shape as Shape;
        }

        internal List<GdiGeometry> Geometries => _geometries;
        public bool DpiAwareness { get; set; } = true;
        public bool AntiAlias { get; set; } = true;
        public Effect[] Effects { get; set; }
        public Rectangle Bounds { get; set; }
        public Brush Fill { get; set; }
        public Pen Stroke { get; set; }
        public IVisualShape Parent { get; private set; }
        public IVisualShape TextVisualElement { get; set; }
        public bool ClipToBounds { get; set; }
        public int ChildCount => _children.Count;
        public IVisualShape this[int index] => _children[index];
        public bool IsSupportedText() => true;
        public bool IsSupportRotatedText(IWorkbook workbook) => true;
        public bool IsCompatible(IDrawingContext drawingSurface) => drawingSurface is GdiDrawingContext;

        public IGeometry CreateGeometry(bool add = true)
        {
            var geometry = new GdiGeometry();
            if (add)
                _geometries.Add(geometry);
            return geometry;
        }

        public void AddGeometry(IGeometry geometry) => _geometries.Add((GdiGeometry)geometry);

        public void AddChild(IVisualShape child)
        {
            _children.Add(child);
            ((GdiVisualShape)child).Parent = this;
        }

        public IGeometry[] GetGeometries() => _geometries.ToArray();

        /// <summary>The shape's place within its box of <paramref name="width"/> x <paramref name="height"/>: turned about the centre, then flipped.</summary>
        internal Matrix GetTransform(float width, float height)
        {
            var matrix = new Matrix();
            if (Rotation != 0)
                matrix.RotateAt((float)Rotation, new PointF(width / 2, height / 2));
            if (FlipH || FlipV)
            {
                matrix.Translate(FlipH ? width : 0, FlipV ? height : 0);
                matrix.Scale(FlipH ? -1 : 1, FlipV ? -1 : 1);
            }
            return matrix;
        }

        /// <summary>Whether the point (in the sheet's pixels) is inside a geometry of the shape at <paramref name="shapeRect"/> or on a stroked outline.</summary>
        public bool HitTest(double x, double y, Shape shape, Rectangle shapeRect)
        {
            var points = new[] { new PointF((float)(x - shapeRect.X), (float)(y - shapeRect.Y)) };
            using (var matrix = GetTransform((float)shapeRect.Width, (float)shapeRect.Height))
            {
                matrix.Invert();
                matrix.TransformPoints(points);
            }
            using (var pen = new System.Drawing.Pen(System.Drawing.Color.Black, (float)Math.Max(3, Stroke?.Width ?? 0)))
            {
                foreach (var geometry in _geometries)
                {
                    if (geometry.FillMode != GeometryFillMode.None && geometry.Path.IsVisible(points[0]) || geometry.Stroke && geometry.Path.IsOutlineVisible(points[0], pen))
                        return true;
                }
            }
            return false;
        }

        /// <summary>The shape's flips and rotation, relative to its parent's when the visual has a parent (as the PDF visual).</summary>
        public void ApplyTransform(IShape shape, Rectangle rect)
        {
            var s = (Shape)shape;
            bool flipH = s.HorizontalFlip, flipV = s.VerticalFlip;
            double angle = s.Rotation;
            if (Parent != null && s.Parent is Shape parent)
            {
                flipH ^= parent.HorizontalFlip;
                flipV ^= parent.VerticalFlip;
                angle -= parent.Rotation;
                if (parent.HorizontalFlip ^ parent.VerticalFlip)
                    angle = -angle;
            }
            FlipH = flipH;
            FlipV = flipV;
            Rotation = angle;
            foreach (GdiVisualShape child in _children)
                child.ApplyTransform(child._shape, child.Bounds);
        }

        /// <summary>No part calls it; the text is drawn by the surface (DrawText returns false).</summary>
        public void TextOut(IDrawingContext drawingContext, string text, bool cjk, Rectangle textRect, TextFormat format, bool wordWrap, TextAlign textAlign, VerticalAnchor verticalAnchor, TextOrientation textOrientation, TextOverflowType horizontalOverflow, TextOverflowType verticalOverflow, Workbook workbook)
        {
        }

        /// <summary>False: the shape then has the surface draw its text.</summary>
        public bool DrawText(IDrawingContext drawingContext, TextDocument txBody, Rectangle textRect) => false;

        public void Reset()
        {
            Dispose();
            _geometries.Clear();
            _children.Clear();
        }

        public void Dispose()
        {
            foreach (var geometry in _geometries)
                geometry.Path.Dispose();
        }
    }

    /// <summary>
    /// A shape path as a GDI+ path. Arcs are placed from the current point as the PDF geometry places them (the
    /// angle's point on the ellipse, clockwise for a positive swing); a quadratic curve goes in as its cubic twin.
    /// </summary>
    internal sealed class GdiGeometry : IGeometry
    {
        internal readonly GraphicsPath Path = new GraphicsPath();
        PointF _current;

        internal GdiGeometry()
        {
            Stroke = true;
        }

        public GeometryFillMode FillMode { get; set; }
        public bool Stroke { get; set; }

        public void MoveTo(Point point)
        {
            Path.StartFigure();
            _current = new PointF((float)point.X, (float)point.Y);
        }

        public void LineTo(Point point)
        {
            var p = new PointF((float)point.X, (float)point.Y);
            Path.AddLine(_current, p);
            _current = p;
        }

        public void Close()
        {
            Path.CloseFigure();
        }

        public void CubicBezierTo(Point control1, Point control2, Point end)
        {
            var p = new PointF((float)end.X, (float)end.Y);
            Path.AddBezier(_current, new PointF((float)control1.X, (float)control1.Y), new PointF((float)control2.X, (float)control2.Y), p);
            _current = p;
        }

        public void QuadraticBezierTo(Point control, Point end)
        {
            float cx = (float)control.X, cy = (float)control.Y;
            var p = new PointF((float)end.X, (float)end.Y);
            Path.AddBezier(_current, new PointF(_current.X + 2f / 3 * (cx - _current.X), _current.Y + 2f / 3 * (cy - _current.Y)),
                new PointF(p.X + 2f / 3 * (cx - p.X), p.Y + 2f / 3 * (cy - p.Y)), p);
            _current = p;
        }

        /// <summary>
        /// An arc of the ellipse whose point at <paramref name="startAngle"/> is the current point. With a radius of 0
        /// (or less) the arc is the straight line between the two points of the flat ellipse.
        /// </summary>
        public void ArcTo(double radiusX, double radiusY, double startAngle, double swingAngle)
        {
            if (double.IsNaN(radiusX) || double.IsNaN(radiusY) || double.IsNaN(startAngle) || double.IsNaN(swingAngle) || radiusX <= 0 && radiusY <= 0)
                return;
            if (radiusX <= 0 || radiusY <= 0)
            {
                double a = startAngle * Math.PI / 180, b = (startAngle + swingAngle) * Math.PI / 180;
                double rx = Math.Max(radiusX, 0), ry = Math.Max(radiusY, 0);
                LineTo(new Point(_current.X + rx * (Math.Cos(b) - Math.Cos(a)), _current.Y + ry * (Math.Sin(b) - Math.Sin(a))));
                return;
            }
            PointF start = OnEllipse(startAngle, radiusX, radiusY), end = OnEllipse(startAngle + swingAngle, radiusX, radiusY);
            float centerX = _current.X - start.X, centerY = _current.Y - start.Y;
            Path.AddArc(centerX - (float)radiusX, centerY - (float)radiusY, (float)radiusX * 2, (float)radiusY * 2, (float)startAngle, (float)swingAngle);
            _current = new PointF(centerX + end.X, centerY + end.Y);
        }

        /// <summary>The point of the ellipse (centre 0,0) on the ray at <paramref name="angle"/> degrees.</summary>
        static PointF OnEllipse(double angle, double radiusX, double radiusY)
        {
            double radians = angle * Math.PI / 180, cos = Math.Cos(radians), sin = Math.Sin(radians);
            double r = radiusX * radiusY / Math.Sqrt(radiusY * cos * radiusY * cos + radiusX * sin * radiusX * sin);
            return new PointF((float)(r * cos), (float)(r * sin));
        }
    }
}
