/*
 * Draws conditional-formatting icons and data bars, and turns spreadsheet fills, colours,
 * rectangles and page settings into the PDF drawing library's types for the PDF printing context.
 * Drawing methods get the current page's graphics through GetGraphics, which casts the active page
 * to PdfDocumentPage, so they can only run while such a page is current. Icons are looked up as
 * SVG text by icon set and index and drawn into the given rectangle, and the icon size is measured
 * once per font and cached in two fields. Fill conversions go through ConvertToPdf overloads that
 * return null when nothing should be painted, and FillRectangle then skips drawing. The
 * constructor copies export options from a PdfExportContext, and NewDocument passes the
 * conformance level on to the PDF document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Helpers;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Text;
using TextLayout = GrapeCity.Documents.Text.TextLayout;
using GrapeCity.Documents.Imaging;

using GrapeCity.Documents.Svg;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    internal sealed partial class PdfPrintingContext : PrintingContext
    {
        /// <summary>
        /// Draws nothing when the icon set or index has no SVG mapping, because GetCfIconSvgText
        /// then returns null. The SVG text is parsed again on every call and placed into the
        /// rectangle after it is converted to float coordinates.
        /// </summary>
        internal override void DrawCfIcon(CfIcon icon, GrapeCity.Drawing.Rectangle rect)
        {
            var svgText = this.GetCfIconSvgText(icon);
            if(!string.IsNullOrEmpty(svgText))
            {
                var g = this.GetGraphics();
                var svgDoc = GcSvgDocument.FromString(svgText);
                g.DrawSvg(svgDoc, ConvertToGdiPlus(rect), 1);
            }
        }

        /// <summary>
        /// Returns the line height used to size icons for a font, rounded up to a whole unit. Only
        /// the last measured font and its height are kept, so repeated calls with the same cell
        /// font skip text layout, while alternating between two fonts measures again each time.
        /// </summary>
        internal override double GetCfIconSize(Font font)
        {
            // Clearing the colour before the comparison lets fonts that differ only in colour
            // match the cached entry, since colour does not change the height.
            font.Reset(FontAttributes.Color);
            if(_lastMeasuredCfIconFont.Equals(ref font))
                return _lastMeasuredCfHeight;
            var g = GetGraphics();
            TextLayout tl = g.CreateTextLayout();
            // "hg" has both an ascender and a descender, so the measured content height spans the
            // font's full line rather than only the cap height.
            tl.Append("hg", ConvertToPdf(ref font, false));
            tl.PerformLayout(false);
            _lastMeasuredCfIconFont = font;
            // Example: a content height of 14.2 gives 15, which is also stored for the next call.
            return _lastMeasuredCfHeight = Math.Ceiling(tl.ContentHeight);
        }

        /// <summary>
        /// Draws one data bar inside a cell rectangle. dataBarLength is a signed fraction of the
        /// bar area's width, and databarAxisPosition is the axis location as a fraction of that
        /// width, or NaN when there is no axis. The bar grows from the axis, or from the left or
        /// right edge when there is no axis, and is clamped to the area. The dashed axis is drawn
        /// last so it stays on top of the bar.
        /// </summary>
        internal override void DrawDataBar(DatabarCfRule dataBarCfRule, double dataBarLength, double databarAxisPosition, GrapeCity.Drawing.Rectangle rect)
        {
            var g = GetGraphics();
            // There are two one-unit insets. After the first, the axis line's vertical span is
            // saved. The second shrinks the area the bar may fill, so the axis reaches one unit
            // further up and down than the bar.
            rect.Inflate(-1, -1);
            var axisPosX = (float)rect.Y;
            var axisBottomY = (float)rect.Bottom;
            rect.Inflate(-1, -1);
            // The sign only picks the direction and the colours. From here on the length is
            // handled as a magnitude.
            bool isNegativeLength = dataBarLength < 0;
            if (isNegativeLength)
            {
                dataBarLength = -dataBarLength;
            }
            // Context direction follows the worksheet view's right-to-left setting.
            bool isRightToLeft = dataBarCfRule.Direction == DatabarDirection.RightToLeft || (dataBarCfRule.Direction == DatabarDirection.Context && Page.Worksheet.View.RightToLeft);
            bool noZeroPosition = double.IsNaN(databarAxisPosition);
            double zeroPositionCoef = noZeroPosition ? 0 : databarAxisPosition;
            // In right-to-left mode the fraction is measured from the right edge. Example: with
            // rect.X = 10, a width of 100 and an axis of 0.25, the result is 35 left-to-right and
            // 85 right-to-left. With no axis the coefficient is 0, which puts the start at the
            // left edge, or at the right edge when right-to-left.
            double axisPosition = Math.Round(rect.X + rect.Width * (isRightToLeft ? 1 - zeroPositionCoef : zeroPositionCoef));

            if (dataBarLength != 0)
            {
                GrapeCity.Drawing.Rectangle barRectangle;
                double x1;
                double x2;
                // Without an axis, only the direction decides. With an axis, a negative value
                // flips the direction, so left-to-right negative bars grow leftward, and so do
                // right-to-left positive bars.
                bool growsLeftward = (noZeroPosition && isRightToLeft) || (!noZeroPosition && isRightToLeft ^ isNegativeLength);
                if (growsLeftward)
                {
                    // Example: with the axis at 35, a width of 100 and a length of 0.2 growing
                    // leftward, x1 = max(15, 10) = 15 and x2 = 34.5. The half-unit gap keeps the
                    // bar off the axis line, and Max stops long bars at the left edge.
                    x1 = Math.Max(axisPosition - rect.Width * dataBarLength, rect.X);
                    x2 = axisPosition - 0.5;
                }
                else
                {
                    x1 = axisPosition + 0.5;
                    // Min stops a bar that is longer than the remaining width at the area's right
                    // edge.
                    x2 = Math.Min(axisPosition + rect.Width * dataBarLength, rect.X + rect.Width);
                }
                // Skips drawing when clamping or the half-unit gap leaves no positive width, for
                // example when the axis sits on the edge the bar would grow past.
                if (x1 < x2)
                {
                    // This Rectangle constructor takes left, top, right and bottom, not a width
                    // and height.
                    barRectangle = new GrapeCity.Drawing.Rectangle(x1, rect.Y, x2, rect.Bottom);
                    // The negative fill colour is used only for negative values whose rule enables
                    // it. Otherwise the ordinary fill colour is used.
                    System.Drawing.Color fillColor = base.ConvertToGdiPlus((isNegativeLength && dataBarCfRule.UseNegativeFillColor) ? dataBarCfRule.NegativeFillColor : dataBarCfRule.FillColor);
                    RectangleF rectF = ConvertToGdiPlus(barRectangle);
                    if (dataBarCfRule.Gradient)
                    {
                        GrapeCity.Documents.Drawing.Brush brush;
                        // The gradient always fades toward white at the end away from the axis.
                        // Bars growing leftward therefore reverse the colour order.
                        if (growsLeftward)
                        {
                            brush = new GrapeCity.Documents.Drawing.LinearGradientBrush(System.Drawing.Color.White, fillColor);
                        }
                        else
                        {
                            brush = new GrapeCity.Documents.Drawing.LinearGradientBrush(fillColor, System.Drawing.Color.White);
                        }
                        g.FillRectangle(rectF, brush);
                    }
                    else
                    {
                        g.FillRectangle(rectF, fillColor);
                    }
                    if (dataBarCfRule.ShowBorder)
                    {
                        // The border colour follows the same negative-value rule as the fill and
                        // is stroked with width 1 over the filled rectangle.
                        g.DrawRectangle(rectF, base.ConvertToGdiPlus((isNegativeLength && dataBarCfRule.UseNegativeBorderColor) ? dataBarCfRule.NegativeBorderColor : dataBarCfRule.BorderColor), 1);
                    }
                }
            }
            // No axis is drawn when the position is NaN. The line uses the vertical span saved
            // after the first inset.
            if (!noZeroPosition)
            {
                var axisPos = (float)axisPosition;
                g.DrawLine(axisPos, axisPosX, axisPos, axisBottomY, base.ConvertToGdiPlus(dataBarCfRule.AxisColor), 1, GrapeCity.Documents.Drawing.DashStyle.Dash);
            }
        }

        /// <summary>
        /// Maps an icon set and icon index to embedded SVG text. For example, ThreeArrows maps 0, 1
        /// and 2 to a red down, yellow side and green up arrow. Several sets share SVGs, such as
        /// the green circle in ThreeTrafficLights1, ThreeSigns and FourTrafficLights. An unknown
        /// set, or an index outside a set's range, breaks out to return null.
        /// </summary>
        string GetCfIconSvgText(CfIcon icon)
        {
            switch(icon._iconSet)
            {
                case IconSetType.ThreeArrows:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_RedDownArrow;
                        case 1: return CfIconSvg_YellowSideArrow;
                        case 2: return CfIconSvg_GreenUpArrow;
                    }
                    break;
                case IconSetType.ThreeArrowsGray:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_GrayDownArrow;
                        case 1: return CfIconSvg_GraySideArrow;
                        case 2: return CfIconSvg_GrayUpArrow;
                    }
                    break;
                case IconSetType.ThreeFlags:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_RedFlag;
                        case 1: return CfIconSvg_YellowFlag;
                        case 2: return CfIconSvg_GreenFlag;
                    }
                    break;
                case IconSetType.ThreeTrafficLights1:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_RedCircle;
                        case 1: return CfIconSvg_YellowCircle;
                        case 2: return CfIconSvg_GreenCircle;
                    }
                    break;
                case IconSetType.ThreeTrafficLights2:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_RedTrafficLight;
                        case 1: return CfIconSvg_YellowTrafficLight;
                        case 2: return CfIconSvg_GreenTrafficLight;
                    }
                    break;
                case IconSetType.ThreeSigns:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_RedDiamond;
                        case 1: return CfIconSvg_YellowTriangle;
                        case 2: return CfIconSvg_GreenCircle;
                    }
                    break;
                case IconSetType.ThreeSymbols:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_RedCrossSymbol;
                        case 1: return CfIconSvg_YellowExclamationSymbol;
                        case 2: return CfIconSvg_GreenCheckSymbol;
                    }
                    break;
                case IconSetType.ThreeSymbols2:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_RedCross;
                        case 1: return CfIconSvg_YellowExclamation;
                        case 2: return CfIconSvg_GreenCheck;
                    }
                    break;
                case IconSetType.FourArrows:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_RedDownArrow;
                        case 1: return CfIconSvg_YellowDownInclineArrow;
                        case 2: return CfIconSvg_YellowUpInclineArrow;
                        case 3: return CfIconSvg_GreenUpArrow;
                    }
                    break;
                case IconSetType.FourArrowsGray:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_GrayDownArrow;
                        case 1: return CfIconSvg_GrayDownInclineArrow;
                        case 2: return CfIconSvg_GrayUpInclineArrow;
                        case 3: return CfIconSvg_GrayUpArrow;
                    }
                    break;
                // In this set, index 0 is black and the highest index is red.
                case IconSetType.FourRedToBlack:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_BlackCircle;
                        case 1: return CfIconSvg_GrayCircle;
                        case 2: return CfIconSvg_PinkCircle;
                        case 3: return CfIconSvg_RedCircle;
                    }
                    break;
                case IconSetType.FourRating:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_SignalMeterWithOneFilledBar;
                        case 1: return CfIconSvg_SignalMeterWithTwoFilledBars;
                        case 2: return CfIconSvg_SignalMeterWithThreeFilledBars;
                        case 3: return CfIconSvg_SignalMeterWithFourFilledBars;
                    }
                    break;
                case IconSetType.FourTrafficLights:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_BlackCircle;
                        case 1: return CfIconSvg_RedCircle;
                        case 2: return CfIconSvg_YellowCircle;
                        case 3: return CfIconSvg_GreenCircle;
                    }
                    break;
                case IconSetType.FiveArrows:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_RedDownArrow;
                        case 1: return CfIconSvg_YellowDownInclineArrow;
                        case 2: return CfIconSvg_YellowSideArrow;
                        case 3: return CfIconSvg_YellowUpInclineArrow;
                        case 4: return CfIconSvg_GreenUpArrow;
                    }
                    break;
                case IconSetType.FiveArrowsGray:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_GrayDownArrow;
                        case 1: return CfIconSvg_GrayDownInclineArrow;
                        case 2: return CfIconSvg_GraySideArrow;
                        case 3: return CfIconSvg_GrayUpInclineArrow;
                        case 4: return CfIconSvg_GrayUpArrow;
                    }
                    break;
                // FiveRating starts at a meter with no filled bars, while FourRating starts at one
                // filled bar, so the same SVGs sit at different indices in the two sets.
                case IconSetType.FiveRating:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_SignalMeterWithNoFilledBars;
                        case 1: return CfIconSvg_SignalMeterWithOneFilledBar;
                        case 2: return CfIconSvg_SignalMeterWithTwoFilledBars;
                        case 3: return CfIconSvg_SignalMeterWithThreeFilledBars;
                        case 4: return CfIconSvg_SignalMeterWithFourFilledBars;
                    }
                    break;
                // Index 0 is the all-white circle and index 4 the black one. Each step in between
                // fills one more quarter.
                case IconSetType.FiveQuarters:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_WhiteCircle;
                        case 1: return CfIconSvg_CircleWithThreeWhiteQuarters;
                        case 2: return CfIconSvg_CircleWithTwoWhiteQuarters;
                        case 3: return CfIconSvg_CircleWithOneWhiteQuarter;
                        case 4: return CfIconSvg_BlackCircle;
                    }
                    break;
                case IconSetType.ThreeStars:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_SilverStar;
                        case 1: return CfIconSvg_HalfGoldStar;
                        case 2: return CfIconSvg_GoldStar;
                    }
                    break;
                case IconSetType.ThreeTriangles:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_RedDownTriangle;
                        case 1: return CfIconSvg_YellowDash;
                        case 2: return CfIconSvg_GreenUpTriangle;
                    }
                    break;
                case IconSetType.FiveBoxes:
                    switch(icon.IconId)
                    {
                        case 0: return CfIconSvg_ZeroFilledBoxes;
                        case 1: return CfIconSvg_OneFilledBox;
                        case 2: return CfIconSvg_TwoFilledBoxes;
                        case 3: return CfIconSvg_ThreeFilledBoxes;
                        case 4: return CfIconSvg_FourFilledBoxes;
                    }
                    break;
            }
            // Reached for icon sets not listed above and for indices outside a set's range.
            // DrawCfIcon treats this as nothing to draw.
            return null;
        }

        /// <summary>
        /// Stores the output stream. When the export context is a PdfExportContext, it also copies
        /// the conformance level, document-property flag, page range and print-area setting. With
        /// any other context these options keep their default values.
        /// </summary>
        internal PdfPrintingContext(Stream stream, ExportContext context)
        {
            this.OutputStream = stream;
            var pdfContext = context as PdfExportContext;
            if (pdfContext != null)
            {
                _conformanceLevel = pdfContext.ConformanceLevel;
                _includeDocProperties = pdfContext.IncludeDocProperties;
                _fromPage = pdfContext.From;
                _toPage = pdfContext.To;
                _ignorePrintArea = pdfContext.IgnorePrintAreas;
            }
        }

        /// <summary>
        /// These expose the export options that the constructor copied.
        /// </summary>
        internal PdfAConformanceLevel ConformanceLevel => _conformanceLevel;

        internal bool IgnorePrintArea => _ignorePrintArea;

        internal int FromPage => _fromPage;

        internal int ToPage => _toPage;

        internal bool IncludeDocProperties => _includeDocProperties;

        public Stream OutputStream { get; private set; }

        /// <summary>
        /// Cell overflow is allowed when the workbook's CellOverflow compatibility feature is off,
        /// and suppressed when it is on.
        /// </summary>
        internal override bool AllowCellOverflow => !_workbook.CompatibleFeatures.CellOverflow;

        /// <summary>
        /// Each dash pattern lists alternating on and off lengths, starting with a dash. For
        /// example, {3, 1, 1, 1} is a dash of 3, a gap of 1, a dot of 1 and another gap of 1,
        /// repeated along the line.
        /// </summary>
        readonly float[] PATTERN_SYS_DOT = new[] { 1f, 1f };
        readonly float[] PATTERN_SYS_DASH = new[] { 3f, 1f };
        readonly float[] PATTERN_SYS_DASH_DOT = new[] { 3f, 1f, 1f, 1f };
        readonly float[] PATTERN_SYS_DASH_DOT_DOT = new[] { 3f, 1f, 1f, 1f, 1f, 1f };

        static readonly float[] DASH_PATTERN_DOT = new[] { 1f, 4f };
        readonly float[] DASH_PATTERN_DASH = new[] { 4f, 3f };
        static readonly float[] DASH_PATTERN_DASH_DOT = new[] { 4f, 3f, 1f, 3f };
        readonly float[] DASH_PATTERN_LARGE_DASH = new[] { 8f, 3f };
        readonly float[] DASH_PATTERN_LARGE_DASH_DOT = new[] { 8f, 3f, 1f, 3f };
        readonly float[] DASH_PATTERN_LARGE_DASH_DOT_DOT = new[] { 8f, 3f, 1f, 4f, 1f, 3f };
        /// <summary>
        /// HAIR has the same values as PATTERN_SYS_DOT but is a separate static array.
        /// </summary>
        static readonly float[] HAIR = new[] { 1f, 1f };
        static readonly float[] DASH_DOT_DOT = new[] { 8f, 3f, 3f, 3f, 3f, 3f };
        static readonly float[] MEDIUM_DASH_DOT = new[] { 4.5f, 1.5f, 1.5f, 1.5f };
        static readonly float[] MEDIUM_DASH_DOT_DOT = new[] { 4.5f, 1.5f, 1.5f, 1.5f, 1.5f, 1.5f };
        static readonly float[] MEDIUM_DASH = new[] { 4.5f, 1.5f };

        /// <summary>
        /// Casts the current page to PdfDocumentPage, so it throws when Page is null or of another
        /// page type. Every drawing method in this class goes through it.
        /// </summary>
        EldeRaGraphics GetGraphics()
        {
            return GetPage().Graphics;
        }

        GrapeCity.Documents.Pdf.Page GetPage()
        {
            return ((PdfDocumentPage)this.Page).EldeRaPage;
        }

        /// <summary>
        /// Converts a corner-based GrapeCity rectangle to a float rectangle of x, y, width and
        /// height, narrowing each value from double to float.
        /// </summary>
        internal static RectangleF ConvertToGdiPlus(GrapeCity.Drawing.Rectangle rect)
        {
            return new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        }

        /// <summary>
        /// Passes Right and Bottom because the GrapeCity Rectangle constructor takes opposite
        /// corners, so a round trip through ConvertToGdiPlus keeps the same area.
        /// </summary>
        internal static GrapeCity.Drawing.Rectangle ConvertFromGdiPlus(RectangleF rect)
        {
            return new GrapeCity.Drawing.Rectangle(rect.X, rect.Y, rect.Right, rect.Bottom);
        }

        internal static PointF ConvertToGdiPlus(GrapeCity.Drawing.Point point)
        {
            return new PointF((float)point.X, (float)point.Y);
        }

        /// <summary>
        /// Unspecified and user-defined sizes name no standard paper, so they become Letter. Every
        /// other value is cast by its number, so the two enums must agree value for value.
        /// </summary>
        internal static PaperKind ConvertToPdf(PaperSize paperSize)
        {
            if (paperSize == PaperSize.Unspecified || paperSize == PaperSize.PaperUser)
                return PaperKind.Letter;
            return (PaperKind)paperSize;
        }

        /// <summary>
        /// An explicit Portrait or Landscape setting wins. For any other orientation value, chart
        /// sheets print in landscape and other sheets in portrait.
        /// </summary>
        internal static bool GetLandscape(Worksheet worksheet)
        {
            switch (worksheet.PageSetup.Orientation)
            {
                case PageOrientation.Portrait:
                    return false;
                case PageOrientation.Landscape:
                    return true;
                default:
                    return worksheet.Type == _WorksheetType.Chart;
            }
        }

        /// <summary>
        /// Returns 120 when the view displays formulas and 60 otherwise. The column index is not
        /// used.
        /// </summary>
        internal override double GetPreferredColumnWidth(IWorksheet worksheet, int column)
        {
            return worksheet.View.DisplayFormulas ? 120 : 60;
        }

        /// <summary>
        /// Always 20, whatever the sheet or row.
        /// </summary>
        internal override double GetPreferredRowHeight(IWorksheet worksheet, int row)
        {
            return 20;
        }

        internal override GrapeCity.Spreadsheet.Printing.Document NewDocument()
        {
              return new PdfDocument(_conformanceLevel);
        }

        /// <summary>
        /// Paints nothing when the fill converts to a null brush, such as a pattern type with no
        /// mapping or a gradient with fewer than two stops.
        /// </summary>
        internal override void FillRectangle(GrapeCity.Drawing.Rectangle rect, Fill fill)
        {
            var brush = this.ConvertToPdf(fill);
            if (brush != null)
            {
                var g = GetGraphics();
                g.FillRectangle(ConvertToGdiPlus(rect), brush);
            }
        }

        /// <summary>
        /// Resolves a scheme colour to an ARGB colour. A non-empty Transforms array is applied in
        /// order, and the single Transform is then ignored. The single Transform applies only when
        /// its type is non-zero. A colour still not in RGB space after ResolveRgb comes back as
        /// Color.Empty.
        /// </summary>
        System.Drawing.Color ConvertToGdiPlus(SchemeColor color)
        {
            var tran = color.Transforms;
            if (tran != null && tran.Length > 0) // tran has priority
            {
                for (int i = 0; i < tran.Length; i++)
                {
                    tran[i].ApplyTo(ref color, this.Workbook);
                }
            }
            else if (color.Transform.ColorTransformType != 0)
            {
                color.Transform.ApplyTo(ref color, this.Workbook);
            }
            if (color.Space != ColorDefaults.Rgb)
            {
                color.ResolveRgb(this.Workbook);
                if (color.Space != ColorDefaults.Rgb)
                {
                    return System.Drawing.Color.Empty;
                }
            }
            // InternalAlpha is cast to int and passed to FromArgb, which throws for values outside
            // 0 to 255.
            return System.Drawing.Color.FromArgb((int)color.InternalAlpha, color.Component1, color.Component2, color.Component3);
        }

        /// <summary>
        /// Builds a PDF brush from a cell fill. Solid fills return a solid brush at once, and
        /// gradient fills return a linear gradient brush or null. Hatch patterns fall through to
        /// the hatch-brush code after the switch, and pattern types without a case return null.
        /// </summary>
        GrapeCity.Documents.Drawing.Brush ConvertToPdf(GrapeCity.Spreadsheet.Fill fill)
        {
            GrapeCity.Documents.Drawing.HatchStyle hatchStyle;
            switch (fill._patternType)
            {
                case PatternType.Solid:
                    return new GrapeCity.Documents.Drawing.SolidBrush(base.ConvertToGdiPlus(fill._patternColor));
                case PatternType.MediumGray:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.Percent50;
                    break;
                case PatternType.DarkGray:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.Percent75;
                    break;
                case PatternType.LightGray:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.Percent25;
                    break;
                case PatternType.DarkHorizontal:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.DarkHorizontalStripes;
                    break;
                case PatternType.DarkVertical:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.DarkVerticalStripes;
                    break;
                case PatternType.DarkDown:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.DarkDownwardDiagonalStripes;
                    break;
                case PatternType.DarkUp:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.DarkUpwardDiagonalStripes;
                    break;
                case PatternType.DarkGrid:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.SmallCheckerBoard;
                    break;
                case PatternType.DarkTrellis:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.Trellis;
                    break;
                case PatternType.LightHorizontal:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.LightHorizontal;
                    break;
                case PatternType.LightVertical:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.LightVertical;
                    break;
                case PatternType.LightDown:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.LightDownwardDiagonalStripes;
                    break;
                case PatternType.LightUp:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.LightUpwardDiagonalStripes;
                    break;
                case PatternType.LightGrid:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.SmallGrid;
                    break;
                case PatternType.LightTrellis:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.Percent50;
                    break;
                case PatternType.Gray125:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.Percent12;
                    break;
                case PatternType.Gray0625:
                    hatchStyle = GrapeCity.Documents.Drawing.HatchStyle.Percent6;
                    break;
                case PatternType.LinearGradient:
                    // The gradient definition is looked up in the workbook's style storage by the
                    // fill's effect id.
                    var gradientFillEffect = _workbook._styles._workbookStyleStorage._gradientFillEffects.Get(fill._gradientEffectId);
                    int count = gradientFillEffect._stops._size;
                    // A gradient needs at least two stops. With fewer, null is returned and
                    // nothing is painted.
                    if (count >= 2)
                    {
                        // The start and end points lie in the 0 to 1 unit square of the filled
                        // area and are derived from the gradient's angle.
                        CalculateGradientPoint(gradientFillEffect.Degree, out var gradientStart, out var gradientEnd);
                        // The two-colour form uses the first and last stops. With more than two
                        // stops, the full list below replaces it, and each stop keeps its own
                        // position.
                        var br = new GrapeCity.Documents.Drawing.LinearGradientBrush(base.ConvertToGdiPlus(gradientFillEffect._stops._innerArray[0]._color), gradientStart, base.ConvertToGdiPlus(gradientFillEffect._stops._innerArray[count - 1]._color), gradientEnd);
                        if (count > 2)
                        {
                            var list = new List<GrapeCity.Documents.Drawing.GradientStop>(count);
                            for (int i = 0; i < count; i++)
                            {
                                GradientStop gi = gradientFillEffect._stops._innerArray[i];
                                var gs = new GrapeCity.Documents.Drawing.GradientStop(base.ConvertToGdiPlus(gi._color), (float)gi.Position);
                                list.Add(gs);
                            }
                            br.GradientStops = list;
                        }
                        return br;
                    }
                    return null;
                default:
                    return null;
            }

            // A hatch brush draws the pattern colour as the foreground over the background colour.
            var hatchBrush = new GrapeCity.Documents.Drawing.HatchBrush(hatchStyle);
            var color = fill._patternColor;
            var backgroundColor = fill._backgroundColor;
            if (color._colorType == ColorType.None || color._colorType == ColorType.None)
            {
                if (fill._patternType == PatternType.Automatic || fill._patternType == PatternType.Solid)
                    return new GrapeCity.Documents.Drawing.SolidBrush(base.ConvertToGdiPlus(color));

                // A pattern colour with no type falls back to the system window-text colour.
                color = Color.FromKnownColor(System.Drawing.KnownColor.WindowText);
            }
            if (backgroundColor._colorType == ColorType.None || backgroundColor._colorType == ColorType.None)
            {
                // A background with no type falls back to the system window colour.
                backgroundColor = Color.FromKnownColor(System.Drawing.KnownColor.Window);
            }
            hatchBrush.BackColor = base.ConvertToGdiPlus(backgroundColor);
            hatchBrush.ForeColor = base.ConvertToGdiPlus(color);
            return hatchBrush;
        }

        /// <summary>
        /// Turns a gradient angle in degrees into start and end points in the unit square. Example:
        /// 90 gives (0.5, 0) to (0.5, 1), 270 gives the reverse, 180 gives (1, 0.5) to (0, 0.5),
        /// and 360 gives (0, 0.5) to (1, 0.5). Other angles choose one of four branches by range
        /// and place the two points on opposite edges, symmetric about the centre.
        /// </summary>
        static void CalculateGradientPoint(double angle, out PointF startPoint, out PointF endPoint)
        {
            double x0, y0, x1, y1;
            if (angle == 90 || angle == 270)
            {
                x0 = 0.5f;
                // (int)(angle / 270) is 0 for 90 and 1 for 270, which chooses the end that starts
                // at y = 0.
                y0 = (int)(angle / 270);
                x1 = 1 - x0;
                y1 = 1 - y0;
            }
            else if (angle == 180 || angle == 360)
            {
                // (int)(angle / 360) is 0 for 180 and 1 for 360, so 180 runs from x = 1 to x = 0
                // and 360 from x = 0 to x = 1.
                x1 = (int)(angle / 360);
                y0 = 0.5f;
                x0 = 1 - x1;
                y1 = 1 - y0;
            }
            else
            {
                double aa = angle;
                // The tangent uses the angle within its 90-degree quadrant. The first branch below
                // recomputes it from the complementary angle.
                double tan = Math.Tan(Math.PI / 180 * (aa % 90));
                // Angles in [315, 360) or [135, 180) put the points on the left and right edges.
                // For the 135 to 180 range, the swap reverses the direction.
                if ((aa >= 315 && aa < 360) || (aa >= 135 && aa < 180))
                {
                    tan = Math.Tan(Math.PI / 180 * (90 - (aa % 90)));
                    x0 = 0;
                    x1 = 1;
                    y0 = 0.5 + 0.5 * tan;
                    y1 = 1 - y0;
                    // Within this branch, aa <= 180 means the 135 to 180 range.
                    if (aa <= 180)
                    {
                        var t = x1; x1 = x0; x0 = t;
                        t = y1; y1 = y0; y0 = t;
                    }
                }
                else if ((aa > 270 && aa <= 315) || (aa > 90 && aa < 135))
                {
                    // Angles in (270, 315] or (90, 135) put the points on the bottom and top
                    // edges, offset sideways by half the tangent. Angles up to 135 swap the ends.
                    y0 = 1;
                    y1 = 0;
                    x1 = 0.5 + 0.5 * tan;
                    x0 = 1 - x1;
                    if (aa <= 135)
                    {
                        var t = x1; x1 = x0; x0 = t;
                        t = y1; y1 = y0; y0 = t;
                    }
                }
                else if ((aa >= 225 && aa < 270) || (aa >= 45 && aa < 90))
                {
                    // Angles in [225, 270) or [45, 90) also use the top and bottom edges but
                    // divide by the tangent. Example: 45 gives a tangent of 1, so x0 = 1 and x1 =
                    // 0, and the swap turns this into (0, 0) to (1, 1).
                    y0 = 1;
                    y1 = 0;
                    x0 = 0.5 + 0.5 / tan;
                    x1 = 1 - x0;
                    if (aa < 90)
                    {
                        var t = x1; x1 = x0; x0 = t;
                        t = y1; y1 = y0; y0 = t;
                    }
                }
                else
                {
                    // The remaining angles, including 0 to 45 and 180 to 225, use the left and
                    // right edges. Example: 0 gives a tangent of 0 and, after the swap, (0, 0.5)
                    // to (1, 0.5). 30 gives a tangent of about 0.577 and, after the swap, about
                    // (0, 0.211) to (1, 0.789).
                    x0 = 1;
                    x1 = 0;
                    y0 = 0.5 + 0.5 * tan;
                    y1 = 1 - y0;
                    if (aa <= 45)
                    {
                        var t = x1; x1 = x0; x0 = t;
                        t = y1; y1 = y0; y0 = t;
                    }
                }
            }
            startPoint = new PointF((float)x0, (float)y0);
            endPoint = new PointF((float)x1, (float)y1);
        }

        /// <summary>
        /// Converts a drawing brush to a PDF brush. It returns null for invisible brushes, brush
        /// kinds without a case, and image brushes with no data or in text format. Each colour
        /// first passes through GetFillModeColor with the geometry fill mode. Pattern and gradient
        /// brushes are then rebuilt with the adjusted colours and passed to their own ConvertToPdf
        /// overloads.
        /// </summary>
        internal GrapeCity.Documents.Drawing.Brush ConvertToPdf(GrapeCity.Drawing.Brush fill, GeometryFillMode geometryFillMode = GeometryFillMode.Normal, bool isTextFormat = false)
        {
            if (!fill.Visible)
            {
                return null;
            }

            switch (fill)
            {
                case SolidColorBrush scb:
                    return new GrapeCity.Documents.Drawing.SolidBrush(this.ConvertToGdiPlus(DrawingHelper.GetFillModeColor(scb.Color, geometryFillMode)));
                case PatternBrush pb:
                    // A new PatternBrush is built with the adjusted colours, leaving the caller's
                    // brush unchanged.
                    var newpb = new PatternBrush(pb.presetType, DrawingHelper.GetFillModeColor(pb.backgroundColor, geometryFillMode), DrawingHelper.GetFillModeColor(pb.foregroundColor, geometryFillMode));
                    return ConvertToPdf(newpb);
                case GrapeCity.Drawing.GradientBrush gpb:
                    SchemeGradientStop[] stops = gpb.Stops;
                    int count = stops.Length;
                    var rtStops = new SchemeGradientStop[count];
                    for (int i = 0; i < count; i++)
                    {
                        // Stop positions stay unchanged, and only the colours are adjusted.
                        rtStops[i] = new SchemeGradientStop(DrawingHelper.GetFillModeColor(stops[i].Color, geometryFillMode), stops[i].positionUnits);
                    }
                    // Predefined gradients are rebuilt from their scale flag and angle, and others
                    // from their fill-to rectangle. The path shade type is copied separately
                    // afterwards.
                    GrapeCity.Drawing.GradientBrush gbc = gpb.IsPredefined() ?
                     new GrapeCity.Drawing.GradientBrush(gpb.Scaled, gpb.Angle, rtStops) :
                       new GrapeCity.Drawing.GradientBrush(gpb.FillToRect, rtStops);

                    gbc.PathShadeType = gpb.PathShadeType;
                    return ConvertToPdf(gbc);
                case GrapeCity.Drawing.ImageBrush ib:
                    if (ib.Data == null || isTextFormat)   // In pdf in Textformat fill Image not shown.
                        break;
                    // The image is read from the brush's data stream on every conversion.
                    var img = GrapeCity.Documents.Drawing.Image.FromStream(ib.Data, true);
                    return new GrapeCity.Documents.Drawing.ImageBrush(img);
            }
            return null;
        }
    }
}
