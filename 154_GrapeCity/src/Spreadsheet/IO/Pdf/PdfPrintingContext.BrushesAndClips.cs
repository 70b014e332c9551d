/*
 * Converts spreadsheet brushes and pens into brushes and pens for the PDF graphics library, and
 * implements the clipping, image, sparkline, font-size and text-measuring hooks of the printing
 * context for PDF output. Gradient brushes become linear or radial gradients, pattern brushes
 * become hatch brushes with theme-colour fallbacks, and pens take a single colour from their brush
 * plus dash, join and cap settings. Clipping is paired: PushClipCore returns the region object
 * that PopClipCore later receives and pops. Text is measured with the graphics of the page
 * returned by GetPage, and CreateTheMeasurePage and ClearTheMeasurePage create and later discard a
 * page held in Page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Text;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Printing;
using DashStyle = GrapeCity.Drawing.DashStyle;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    // The DrawingML presets of a PatternBrush, not the cell fill patterns of GrapeCity.Spreadsheet.
    using PatternType = GrapeCity.Drawing.PatternType;
    using GradientStop = GrapeCity.Documents.Drawing.GradientStop;

    internal sealed partial class PdfPrintingContext : PrintingContext
    {
        #region ConvertToPdf

        /// <summary>
        /// Returns null for fewer than two stops, for the Shape shade type, and for Rectangle with
        /// a NaN angle. Circle yields a radial brush; every other case yields a linear brush whose
        /// end points come from Angle through CalculateGradientPoint.
        /// </summary>
        internal Documents.Drawing.Brush ConvertToPdf(GradientBrush gradientBrush)
        {
            int count = gradientBrush.GradientStops.Length;
            if (count < 2)
                return null;

            List<GradientStop> stops = null;
            var list = new List<SchemeGradientStop>(gradientBrush.GradientStops);
            // The copy is sorted so the first and last entries supply the two end colours. The
            // brush's own stop array is left in its given order.
            list.Sort();

            var frontColor = ConvertToGdiPlus(list[0].Color);
            var endColor = ConvertToGdiPlus(list[count - 1].Color);
            // With exactly two stops the start and end colours describe the whole gradient, so
            // stops stays null and no stop list is assigned to the brush.
            if (count > 2)
            {
                stops = new List<GradientStop>(count);
                // These stops are built from the sorted list, so they are in position order.
                foreach (var grStop in list)
                {
                    var stop = new GradientStop(ConvertToGdiPlus(grStop.Color), (float)grStop.Position);
                    stops.Add(stop);
                }
            }

            switch (gradientBrush.PathShadeType)
            {
                case PathShadeType.Rectangle:
                    // A Rectangle shade with a numeric angle breaks out to the linear branch
                    // below, as do shade types not listed here. With a NaN angle it is handled
                    // like Shape and returns null.
                    if (double.IsNaN(gradientBrush.Angle))
                        goto case PathShadeType.Shape;
                    break;

                case PathShadeType.Circle:
                    {
                        // FillToRect is scaled by 0.00001 into fractions of the shape. Left and
                        // Top are offsets from the near edges, and Right and Bottom are offsets
                        // from the far edges, hence the 1 minus.
                        Rectangle rect = gradientBrush.FillToRect;
                        float left = (float)(rect.Left * 0.00001);
                        // Math.Max keeps right no smaller than left, and below bottom no smaller
                        // than top, so width and height are never negative.
                        float right = Math.Max((float)(1 - rect.Right * 0.00001), left);
                        float top = (float)(rect.Top * 0.00001);
                        float bottom = Math.Max((float)(1 - rect.Bottom * 0.00001), top);
                        float width = right - left;
                        float height = bottom - top;
                        // The focus is the near inset divided by the space the rectangle leaves
                        // free. Example: Left 20000 and Right 60000 give left 0.2, right 0.4,
                        // width 0.2, so x = 0.2 / 0.8 = 0.25.
                        float x = left / (1 - width);
                        float y = top / (1 - height);

                        var gdiBrush = new RadialGradientBrush(frontColor, endColor, new PointF(x, y), true);
                        if (stops != null)
                            gdiBrush.GradientStops = stops;

                        return gdiBrush;
                    }
                case PathShadeType.Shape:
                    return null;
            }

            CalculateGradientPoint(gradientBrush.Angle, out var startPoint, out var endPoint);
            var linearBrush = new LinearGradientBrush(frontColor, startPoint, endColor, endPoint);
            if (stops != null)
                linearBrush.GradientStops = stops;

            return linearBrush;
        }

        /// <summary>
        /// Maps the preset to a hatch style and returns null for presets with no case. Some presets
        /// share a style: DownwardDiagonal and DarkDownwardDiagonal, Cross and LargeGrid,
        /// DiagonalCross and OpenDiamond, Horizontal and LightHorizontal, Vertical and
        /// LightVertical.
        /// </summary>
        internal Documents.Drawing.Brush ConvertToPdf(PatternBrush patternBrush)
        {
            HatchStyle hatchStyle;
            switch (patternBrush.Preset)
            {
                case PatternType.DashedHorizontal: hatchStyle = HatchStyle.AlternatingHorizontalLines; break;
                case PatternType.DashedVertical: hatchStyle = HatchStyle.AlternatingVerticalLines; break;
                case PatternType.DashedDownwardDiagonal: hatchStyle = HatchStyle.Backslashes; break;
                case PatternType.DashedUpwardDiagonal: hatchStyle = HatchStyle.Slashes; break;
                case PatternType.DownwardDiagonal:
                case PatternType.DarkDownwardDiagonal: hatchStyle = HatchStyle.DarkDownwardDiagonalStripes; break;
                case PatternType.DarkHorizontal: hatchStyle = HatchStyle.DarkHorizontalStripes; break;
                case PatternType.UpwardDiagonal:
                case PatternType.DarkUpwardDiagonal: hatchStyle = HatchStyle.DarkUpwardDiagonalStripes; break;
                case PatternType.DarkVertical: hatchStyle = HatchStyle.DarkVerticalStripes; break;
                case PatternType.DiagonalCross: hatchStyle = HatchStyle.OutlinedDiamondGrid; break;
                case PatternType.DiagonalBrick: hatchStyle = HatchStyle.DiagonalBrick; break;
                case PatternType.Divot: hatchStyle = HatchStyle.Divot; break;
                case PatternType.DotGrid: hatchStyle = HatchStyle.DottedGrid; break;
                case PatternType.DottedDiamond: hatchStyle = HatchStyle.DottedDiamondGrid; break;
                case PatternType.Horizontal: hatchStyle = HatchStyle.LightHorizontal; break;
                case PatternType.HorizontalBrick: hatchStyle = HatchStyle.HorizontalBrick; break;
                case PatternType.LargeConfetti: hatchStyle = HatchStyle.LargeConfetti; break;
                case PatternType.Cross:
                case PatternType.LargeGrid: hatchStyle = HatchStyle.LargeGrid; break;
                case PatternType.LargeCheck: hatchStyle = HatchStyle.LargeCheckerBoard; break;
                case PatternType.LightDownwardDiagonal: hatchStyle = HatchStyle.LightDownwardDiagonalStripes; break;
                case PatternType.LightUpwardDiagonal: hatchStyle = HatchStyle.LightUpwardDiagonalStripes; break;
                case PatternType.LightHorizontal: hatchStyle = HatchStyle.LightHorizontal; break;
                case PatternType.LightVertical: hatchStyle = HatchStyle.LightVertical; break;
                case PatternType.OpenDiamond: hatchStyle = HatchStyle.OutlinedDiamondGrid; break;
                case PatternType.Percent5: hatchStyle = HatchStyle.Dotted05; break;
                case PatternType.Percent10: hatchStyle = HatchStyle.Dotted10; break;
                case PatternType.Percent20: hatchStyle = HatchStyle.Dotted20; break;
                case PatternType.Percent25: hatchStyle = HatchStyle.Dotted25; break;
                case PatternType.Percent30: hatchStyle = HatchStyle.Dotted30; break;
                case PatternType.Percent40: hatchStyle = HatchStyle.Dotted40; break;
                case PatternType.Percent50: hatchStyle = HatchStyle.Dotted50; break;
                case PatternType.Percent60: hatchStyle = HatchStyle.Dotted60; break;
                case PatternType.Percent70: hatchStyle = HatchStyle.Dotted70; break;
                case PatternType.Percent75: hatchStyle = HatchStyle.Dotted75; break;
                case PatternType.Percent80: hatchStyle = HatchStyle.Dotted80; break;
                case PatternType.Percent90: hatchStyle = HatchStyle.Dotted90; break;
                case PatternType.Plaid: hatchStyle = HatchStyle.Plaid; break;
                case PatternType.Shingle: hatchStyle = HatchStyle.Shingle; break;
                case PatternType.SmallCheck: hatchStyle = HatchStyle.SmallCheckerBoard; break;
                case PatternType.SmallConfetti: hatchStyle = HatchStyle.SmallConfetti; break;
                case PatternType.SmallGrid: hatchStyle = HatchStyle.SmallGrid; break;
                case PatternType.SolidDiamond: hatchStyle = HatchStyle.SolidDiamondGrid; break;
                case PatternType.Sphere: hatchStyle = HatchStyle.Sphere; break;
                case PatternType.Trellis: hatchStyle = HatchStyle.Trellis; break;
                case PatternType.Vertical: hatchStyle = HatchStyle.LightVertical; break;
                case PatternType.Wave: hatchStyle = HatchStyle.Wave; break;
                case PatternType.Weave: hatchStyle = HatchStyle.Weave; break;
                case PatternType.WideDownwardDiagonal: hatchStyle = HatchStyle.WideDownwardDiagonalStripes; break;
                case PatternType.WideUpwardDiagonal: hatchStyle = HatchStyle.WideUpwardDiagonalStripes; break;
                case PatternType.NarrowHorizontal: hatchStyle = HatchStyle.NarrowHorizontalStripes; break;
                case PatternType.NarrowVertical: hatchStyle = HatchStyle.NarrowVerticalStripes; break;
                case PatternType.ZigZag: hatchStyle = HatchStyle.ZigZag; break;
                default:
                    return null;
            }

            var brush = new HatchBrush(hatchStyle);
            var color = patternBrush.BackgroundThemeColor;
            // A default background colour falls back to theme Background1, and a default
            // foreground colour falls back to Text1.
            if (color.IsDefault())
                color = SchemeColor.CreateThemeColor(SchemeThemeColors.Background1);
            brush.BackColor = ConvertToGdiPlus(color);
            color = patternBrush.ForegroundThemeColor;
            if (color.IsDefault())
                color = SchemeColor.CreateThemeColor(SchemeThemeColors.Text1);
            brush.ForeColor = ConvertToGdiPlus(color);

            return brush;
        }        

        /// <summary>
        /// Uses the system window and window-text colours as the back and pattern colours for the
        /// full overload.
        /// </summary>
        internal Documents.Drawing.Pen ConvertToPdf(GrapeCity.Drawing.Pen pen)
        {
            return ConvertToPdf(pen, Color.Window, Color.WindowText);
        }

        /// <summary>
        /// Builds a single-colour pen from the pen's brush, then copies dash, join and cap
        /// settings. Returns null when the brush is none of the three handled types.
        /// </summary>
        internal Documents.Drawing.Pen ConvertToPdf(GrapeCity.Drawing.Pen pen, Color backColor, Color patternColor)
        {
            Documents.Drawing.Pen ret = null;

            var wb = _workbook;

            switch (pen.Brush)
            {
                case SolidColorBrush brush:
                    var tc = brush.Color;
                    // The theme resolves the brush colour for the workbook, with patternColor
                    // passed as the third argument.
                    var c = wb.Theme.GetRenderColor(wb, tc, patternColor);
                    ret = new Documents.Drawing.Pen(base.ConvertToGdiPlus(c), (float)pen.Width);
                    break;

                case PatternBrush brush:
                    // A pen draws one colour. For the listed presets the foreground colour is
                    // resolved with patternColor; all other presets use the background colour
                    // resolved with backColor.
                    switch (brush.Preset)
                    {
                        case PatternType.Percent60:
                        case PatternType.Percent70:
                        case PatternType.Percent75:
                        case PatternType.Percent80:
                        case PatternType.Percent90:
                        case PatternType.DarkHorizontal:
                        case PatternType.DarkVertical:
                        case PatternType.LargeCheck:
                        case PatternType.SmallGrid:
                        case PatternType.LargeConfetti:
                        case PatternType.Plaid:
                        case PatternType.Sphere:
                        case PatternType.Trellis:
                            tc = brush.ForegroundThemeColor;
                            c = wb.Theme.GetRenderColor(wb, tc, patternColor);
                            ret = new Documents.Drawing.Pen(base.ConvertToGdiPlus(c), (float)pen.Width);
                            break;
                        default:
                            tc = brush.BackgroundThemeColor;
                            c = wb.Theme.GetRenderColor(wb, tc, backColor);
                            ret = new Documents.Drawing.Pen(base.ConvertToGdiPlus(c), (float)pen.Width);
                            break;
                    }
                    break;

                case GradientBrush brush:
                    // Takes the colour of element 0 of the unsorted stop array, not the
                    // lowest-position stop, and does not resolve it through the theme.
                    ret = new Documents.Drawing.Pen(ConvertToGdiPlus(brush.GradientStops[0].Color), (float)pen.Width);
                    break;
            }

            if (ret != null)
            {
                // Named styles get fixed dash arrays from constants. Custom is built from the
                // pen's pattern, and any other style is set to solid.
                switch (pen.DashStyle)
                {
                    case DashStyle.Dot: ret.DashPattern = DASH_PATTERN_DOT; break;
                    case DashStyle.Dash: ret.DashPattern = DASH_PATTERN_DASH; break;
                    case DashStyle.DashDot: ret.DashPattern = DASH_PATTERN_DASH_DOT; break;
                    case DashStyle.LargeDash: ret.DashPattern = DASH_PATTERN_LARGE_DASH; break;
                    case DashStyle.LargeDashDot: ret.DashPattern = DASH_PATTERN_LARGE_DASH_DOT; break;
                    case DashStyle.LargeDashDotDot: ret.DashPattern = DASH_PATTERN_LARGE_DASH_DOT_DOT; break;
                    case DashStyle.RoundDot: ret.DashPattern = PATTERN_SYS_DOT; break;
                    case DashStyle.RoundDash: ret.DashPattern = PATTERN_SYS_DASH; break;
                    case DashStyle.RoundDashDot: ret.DashPattern = PATTERN_SYS_DASH_DOT; break;
                    case DashStyle.RoundDashDotDot: ret.DashPattern = PATTERN_SYS_DASH_DOT_DOT; break;
                    case DashStyle.Custom:
                        // A Custom style with a null pattern leaves the new pen's dash settings
                        // untouched.
                        if (pen.DashPattern != null)
                        {
                            var dashPattern = pen.DashPattern;
                            var len = dashPattern.Length;
                            // Each entry expands to a dash length followed by a space length, so
                            // entries (3,1) and (1,2) give [3, 1, 1, 2].
                            ret.DashPattern = new float[len * 2];
                            for (int i = 0; i < len; i++)
                            {
                                var stop = dashPattern[i];
                                ret.DashPattern[i * 2] = stop.DashLength;
                                ret.DashPattern[i * 2 + 1] = stop.SpaceLength;
                            }
                        }
                        break;
                    default:
                        ret.DashStyle = Documents.Drawing.DashStyle.Solid;
                        break;
                }
                // Join values not listed here leave the new pen's default join unchanged.
                switch (pen.LineJoin)
                {
                    case LineJoin.Round:
                        ret.LineJoin = Documents.Drawing.PenLineJoin.Round;
                        break;
                    case LineJoin.Miter:
                        ret.LineJoin = Documents.Drawing.PenLineJoin.Miter;
                        // The miter limit is capped at the pen width. Example: width 2 with a set
                        // limit of 8 gives 2; with no limit set it is also 2.
                        ret.MiterLimit = pen.IsSet(GrapeCity.Drawing.Pen.Attributes.MiterLimit) ? (float)Math.Min(pen.MiterLimit, pen.Width) : (float)pen.Width;
                        break;
                    case LineJoin.Bevel:
                        ret.LineJoin = Documents.Drawing.PenLineJoin.Bevel;
                        break;
                }
                // Cap values not listed here leave the new pen's default cap unchanged.
                switch (pen.LineCap)
                {
                    case LineCap.Round:
                        ret.LineCap = Documents.Drawing.PenLineCap.Round;
                        break;
                    case LineCap.Square:
                        ret.LineCap = Documents.Drawing.PenLineCap.Square;
                        break;
                    case LineCap.Flat:
                        ret.LineCap = Documents.Drawing.PenLineCap.Flat;
                        break;
                }

                return ret;
            }

            return null;
        }

        /// <summary>
        /// Collapses the large and round variants onto the library's base dash styles, so LargeDash
        /// and RoundDash both become Dash. Unlisted styles become Solid.
        /// </summary>
        static Documents.Drawing.DashStyle ConvertToPdf(DashStyle style)
        {
            switch (style)
            {
                case DashStyle.Dot:
                case DashStyle.RoundDot:
                    return Documents.Drawing.DashStyle.Dot;
                case DashStyle.Dash:
                case DashStyle.LargeDash:
                case DashStyle.RoundDash:
                    return Documents.Drawing.DashStyle.Dash;
                case DashStyle.DashDot:
                case DashStyle.LargeDashDot:
                case DashStyle.RoundDashDot:
                    return Documents.Drawing.DashStyle.DashDot;
                case DashStyle.LargeDashDotDot:
                case DashStyle.RoundDashDotDot:
                    return Documents.Drawing.DashStyle.DashDotDot;
                case DashStyle.Custom:
                    return Documents.Drawing.DashStyle.Custom;
                default:
                    return Documents.Drawing.DashStyle.Solid;
            }
        }

        #endregion

        /// <summary>
        /// Returns the created region as the clip token; the matching PopClipCore call must pass
        /// the same object back, since it is cast to IClipRegion there.
        /// </summary>
        private protected override object PushClipCore(GrapeCity.Drawing.Rectangle clipBounds)
        {
            var pdfGraphics = GetGraphics();
            var region = pdfGraphics.CreateClipRegion(ConvertToGdiPlus(clipBounds));
            pdfGraphics.PushClip(region);
            return region;
        }

        private protected override void PopClipCore(object clip)
        {
            var pdfGraphics = GetGraphics();
            pdfGraphics.PopClip((IClipRegion)clip);
        }

        internal override void DrawSparkline(Sparkline sparkline, GrapeCity.Drawing.Rectangle rect)
        {
            // Scales the rectangle by 96/72 to get whole pixels, rounding halves away from zero.
            // Example: a width of 1.875 gives 2.5, which rounds to 3, and 72 gives 96.
            int width = (int)Math.Round(rect.Width * (96.0 / 72.0), MidpointRounding.AwayFromZero);
            int height = (int)Math.Round(rect.Height * (96.0 / 72.0), MidpointRounding.AwayFromZero);

            var ws = this.Page.Worksheet;
            var wbSet = ws._workbookSet;

            // The flag is true unless the conformance level is PdfA1a or PdfA1b. It is passed to
            // the visual's factory both negated and as is.
            bool convertToPdfA = _conformanceLevel != PdfAConformanceLevel.PdfA1a && _conformanceLevel != PdfAConformanceLevel.PdfA1b;
            var visual = wbSet._factory.CreateDrawingVisual(width, height, CopyPictureFormat.Bitmap, !convertToPdfA, null, convertToPdfA);
            var context = visual.RenderOpen(ws._workbook, 0.0);
            // The sparkline is drawn into the whole bitmap at its origin, then turned into a brush
            // whose data is placed into rect, fitted and centred.
            context.DrawSparkline(sparkline, 0, 0, width, height);
            var brush = visual.ToBrush();
            GetGraphics().DrawImage(brush.Data, rect, SizingMode.Fit, null, RectAlignment.Center);
        }

        public override void DrawImage(Stream imageStream, GrapeCity.Drawing.Rectangle bounds, SizingMode sizingMode, GrapeCity.Drawing.Rectangle? clipBounds = null, RectAlignment rectAlignment = RectAlignment.Unspecified)
        {
            this.GetGraphics().DrawImage(imageStream, bounds, sizingMode, clipBounds, rectAlignment);
        }

        public override void DrawImage(string filePath, GrapeCity.Drawing.Rectangle bounds, SizingMode sizingMode, GrapeCity.Drawing.Rectangle? clipBounds = null, RectAlignment rectAlignment = RectAlignment.Unspecified)
        {
            this.GetGraphics().DrawImage(filePath, bounds, sizingMode, clipBounds, rectAlignment);
        }

        /// <summary>
        /// Font size scales linearly with zoom, so 11 at zoom 1.5 gives 16.5.
        /// </summary>
        internal override double GetFontSize(double fontSize, double zoomScale)
        {
            return fontSize * zoomScale;
        }

        /// <summary>
        /// Creates page 0 only when no page is held, so repeated calls reuse the same measuring
        /// page.
        /// </summary>
        internal override void CreateTheMeasurePage(DocumentParagraph paragraph)
        {
            if (this.Page == null)
                this.Page = paragraph.NewPageCore(0);
        }

        /// <summary>
        /// Clears every page of the paragraph's document and resets Page, so a later
        /// CreateTheMeasurePage builds a fresh page.
        /// </summary>
        internal override void ClearTheMeasurePage()
        {
            if (this.Page != null)
            {
                var pdfParagraph = (PdfDocumentParagraph)this.Page.Paragraph;
                pdfParagraph.EldeRaDocument.Pages.Clear();
                this.Page = null;
            }
        }

        /// <summary>
        /// Passes the zoom scale through to a new drawing context that refers back to this printing
        /// context.
        /// </summary>
        internal override GrapeCity.Drawing.IDrawingContext CreateDrawingContext(double zoomScale)
        {
            return new PdfDrawingContext(this, null, false, zoomScale);
        }

        /// <summary>
        /// The font is passed by ref, so the conversion call can replace the caller's variable.
        /// Line breaks are stripped first unless the text wraps.
        /// </summary>
        public override GrapeCity.Drawing.Size MeasureText(string text, Font font, GrapeCity.Drawing.Size limitSize = default, bool wrapText = false)
        {
            var page = this.GetPage();
            var g = page.Graphics;

            var format = this.ConvertToPdf(ref font, false);
            text = NormalizeText(text, wrapText);
            System.Drawing.SizeF size;
            // An empty limit measures without bounds. Otherwise the measurement is constrained to
            // the limit, and the fits result is not used.
            if (limitSize.IsEmpty)
            {
                size = g.MeasureString(text, format, null);
            }
            else
            {
                size = g.MeasureString(text, format, new System.Drawing.SizeF((float)limitSize.Width, (float)limitSize.Height), out var fits);
            }

            return new GrapeCity.Drawing.Size(size.Width, size.Height);
        }

        internal override GrapeCity.Drawing.Size MeasureText(RichText richText, Font baseFont)
        {
            var page = this.GetPage();
            var g = page.Graphics;

            // Lays out the rich text at scale 1.0 and returns the laid-out content width and
            // height.
            var layout = ConvertToPdf(richText, baseFont, 1.0, false, false);
            layout.PerformLayout();

            return new GrapeCity.Drawing.Size(layout.ContentWidth, layout.ContentHeight);
        }

        /// <summary>
        /// When not wrapping, removes CRLF, CR and LF without inserting a space, so "a\r\nb"
        /// becomes "ab". Null, empty or wrapping text is returned unchanged.
        /// </summary>
        private string NormalizeText(string text, bool wrapText)
        {
            if (!wrapText && !string.IsNullOrEmpty(text))
            {
                return text.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
            }
            return text;
        }

        public override void DrawText(string text, Font font, GrapeCity.Drawing.Rectangle rect, GrapeCity.Drawing.Rectangle padding, HorizontalAlignment horzAlign, VerticalAlignment vertAlign, bool wrapText, int rotation = 0, bool shrinkToFit = false)
        {
            // Wraps the plain string as a text-style result in black and passes it by reference to
            // the FormatResult overload of DrawText.
            var r = FormatResult.Create(text, DisplayValueStyle.Text, FormatColorEnum.Black);
            DrawText(ref r, font, rect, padding, horzAlign, vertAlign, wrapText, rotation, shrinkToFit);
        }

    }
}
