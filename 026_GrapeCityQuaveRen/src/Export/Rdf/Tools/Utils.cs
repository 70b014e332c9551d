/*
 * Static helpers that turn report style values, both strings and Length values, into the drawing
 * types the RDF renderers use. They cover visibility checks, fonts, text alignment, border and pen
 * styles, colors, padding, and twip, inch and pixel conversions. Border detection resolves each
 * side's color and width against the defaults, then asks GetBorderStyle whether any side draws.
 * Unparseable alignment and border strings fall back to Left and None with a trace warning instead
 * of throwing.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Drawing.Gdi.Tools;
using System.Linq;

using TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify;

namespace GrapeCity.QuaveRen.Export.Rdf.Tools
{
    internal static class Utils
    {
        /// <summary>
        /// An area is hidden when it is collapsible and not Visible, or when its report item has
        /// Hidden set. An area with no report item can only be hidden by collapsing.
        /// </summary>
        internal static bool IsHidden(ILayoutArea layoutarea)
        {
            ILayoutAreaCollapsible collapsibleArea = layoutarea as ILayoutAreaCollapsible;
            return (collapsibleArea != null && !collapsibleArea.Visible) || (layoutarea.ReportItem != null && layoutarea.ReportItem.Hidden);
        }

        /// <summary>
        /// Returns true only for text box items whose Characteristics flags include
        /// HasDelayedVisibility.
        /// </summary>
        internal static bool IsDelayedVisibilityTextBox(ILayoutArea layoutArea)
        {
            var reportItem = layoutArea.ReportItem as ITextBox;
            if (reportItem == null)
            {
                return false;
            }
            return (reportItem.Characteristics & Characteristics.HasDelayedVisibility) != 0;
        }

        internal static RdfTargetDevice GetTargetDevice(IReport report, Settings settings)
        {
            // A null report yields a null device, so callers must handle null.
            return report == null ? null : new RdfTargetDevice(report, settings);
        }

        /// <summary>
        /// Size and style come from the style strings. The style flags are then passed through
        /// FontFamily.ValidateStyle before the GDI font is created, and the returned FontEx records
        /// the validated style alongside the font.
        /// </summary>
        internal static FontEx GetFont(this IStyle style)
        {
            float size = GetFontSize(style.FontSize);
            System.Drawing.FontStyle fstyle = GetFontStyle(style.FontStyle, style.FontWeight, style.TextDecoration);
            fstyle = style.FontFamily.ValidateStyle(fstyle);
            var font = new System.Drawing.Font(style.FontFamily, size, fstyle);
            return new FontEx
            {
                Name = style.FontFamily,
                Size = size,
                Style = fstyle,
                Font = font
            };
        }

        private static float GetFontSize(Length fontSize)
        {
            // Invalid or non-positive sizes fall back to 10 points, so a 0pt style renders at
            // 10pt.
            if (fontSize.IsValid && fontSize.ToPoints() > 0)
            {
                return fontSize.ToPoints();
            }
            else
            {
                return 10;
            }
        }

        /// <summary>
        /// fontWeight and textDecoration are lower-cased without a null check, so both must be
        /// non-null. Only the listed weights count as bold, so a value such as "medium" stays
        /// regular.
        /// </summary>
        private static System.Drawing.FontStyle GetFontStyle(string strFontStyle, string fontWeight, string textDecoration)
        {
            System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;

            //update fontStyle for italic
            if ("italic".Equals(strFontStyle, StringComparison.InvariantCultureIgnoreCase))
            {
                fontStyle |= System.Drawing.FontStyle.Italic;
            }

            //update fontStyle for bold
            string stylestr = fontWeight.ToLowerInvariant();

            if (stylestr == "bold" || stylestr == "semibold" || stylestr == "extrabold" ||
                stylestr == "heavy" || stylestr == "bolder")
            {
                fontStyle |= System.Drawing.FontStyle.Bold;
            }

            //update fontStyle for underline & strikeout
            textDecoration = textDecoration.ToLowerInvariant();

            // The decoration checks are substring tests, so a combined value containing both
            // "underline" and "linethrough" sets both flags.
            if (textDecoration.Contains("linethrough"))
            {
                fontStyle |= System.Drawing.FontStyle.Strikeout;
            }
            if (textDecoration.Contains("underline"))
            {
                fontStyle |= System.Drawing.FontStyle.Underline;
            }
            return fontStyle;
        }

        /// <summary>
        /// An empty value gives Left. Parsing is case-insensitive against the private TextAlign
        /// enum, and Enum.Parse also accepts numeric strings: "2" parses as Center, while "7"
        /// yields an undefined value that hits the default and gives Left.
        /// </summary>
        internal static TextAlignment GetTextAlign(string align, object textValue)
        {
            if (string.IsNullOrEmpty(align))
            {
                return TextAlignment.Left;
            }

            try
            {
                var result = (TextAlign)Enum.Parse(typeof(TextAlign), align, true);
                switch (result)
                {
                    case TextAlign.Center:
                        return TextAlignment.Center;
                    case TextAlign.Justify:
                        return TextAlignment.Justify;
                    case TextAlign.Right:
                        return TextAlignment.Right;
                    case TextAlign.Left:
                        return TextAlignment.Left;
                    case TextAlign.General:
                        // General right-aligns numbers, DateTime and TimeSpan values, so a decimal
                        // gives Right and a string gives Left.
                        if (IsNumeric(textValue) || IsDate(textValue))
                        {
                            return TextAlignment.Right;
                        }
                        return TextAlignment.Left;
                    default:
                        return TextAlignment.Left;
                }
            }
            catch (ArgumentException)
            {
                Trace.TraceWarning("Unable to parse text align");
            }
            return TextAlignment.Left;
        }

        internal static BorderLineStyle GetBorderStyle(string borderStyle, System.Drawing.Color borderColor, float borderWidth)
        {
            // Several cases mean no border before any parsing happens: an empty style, a color
            // with zero alpha, Color.Empty, a zero width, or the exact string "None".
            if (string.IsNullOrEmpty(borderStyle) || borderColor.A == 0 || (borderColor) == System.Drawing.Color.Empty
                || borderWidth == 0 || borderStyle == "None")
            {
                return BorderLineStyle.None;
            }

            try
            {
                var result = (BorderDrawingStyle)Enum.Parse(typeof(BorderDrawingStyle), borderStyle, true);
                switch (result)
                {
                    case BorderDrawingStyle.None:
                        return BorderLineStyle.None;
                    case BorderDrawingStyle.Dashed:
                        // Width thresholds pick the line weight. Dash, dot and double switch to
                        // their thick forms above 2. The solid family is ExtraThick above 4, Thick
                        // above 2, and plain Solid otherwise, so a solid border of 3 gives
                        // ThickSolid and one of 5 gives ExtraThickSolid.
                        return borderWidth > 2 ? BorderLineStyle.ThickDash : BorderLineStyle.Dash;
                    case BorderDrawingStyle.Dotted:
                        return borderWidth > 2 ? BorderLineStyle.ThickDot : BorderLineStyle.Dot;
                    case BorderDrawingStyle.Double:
                        return borderWidth > 2 ? BorderLineStyle.ThickDouble : BorderLineStyle.Double;
                    default: //Solid, Groove, Ridge, Inset, Outset, WindowInset
                        if (borderWidth > 4)
                        {
                            return BorderLineStyle.ExtraThickSolid;
                        }
                        return borderWidth > 2 ? BorderLineStyle.ThickSolid : BorderLineStyle.Solid;
                }
            }
            catch (ArgumentException)
            {
                Trace.TraceWarning("Unable to parse border style");
            }
            return BorderLineStyle.None;
        }

        /// <summary>
        /// Each side's color falls back to the default when it is empty or has Transparent's ARGB
        /// value, and each side's width falls back when it is zero points. The method returns true
        /// if any of the five style entries resolves to a style other than None. For example, a
        /// default "Solid" black 1pt border with empty side styles returns true through the default
        /// check alone.
        /// </summary>
        internal static bool NeedRenderBorder(IStyle style)
        {
            if (style == null)
            {
                return false;
            }
            System.Drawing.Color defBorderColor = Utils.GetColor(style.DefaultBorderColor);
            System.Drawing.Color topBorderColor = Utils.GetColor(style.TopBorderColor);
            if (topBorderColor.IsEmpty || topBorderColor.ToArgb() == System.Drawing.Color.Transparent.ToArgb())
            {
                topBorderColor = defBorderColor;
            }
            System.Drawing.Color leftBorderColor = Utils.GetColor(style.LeftBorderColor);
            if (leftBorderColor.IsEmpty || leftBorderColor.ToArgb() == System.Drawing.Color.Transparent.ToArgb())
            {
                leftBorderColor = defBorderColor;
            }
            System.Drawing.Color bottomBorderColor = Utils.GetColor(style.BottomBorderColor);
            if (bottomBorderColor.IsEmpty || bottomBorderColor.ToArgb() == System.Drawing.Color.Transparent.ToArgb())
            {
                bottomBorderColor = defBorderColor;
            }
            System.Drawing.Color rightBorderColor = Utils.GetColor(style.RightBorderColor);
            if (rightBorderColor.IsEmpty || rightBorderColor.ToArgb() == System.Drawing.Color.Transparent.ToArgb())
            {
                rightBorderColor = defBorderColor;
            }

            float defBorderWidth = style.DefaultBorderWidth.ToPoints();
            float topBorderWidth = style.TopBorderWidth.ToPoints();
            if (topBorderWidth == 0)
            {
                topBorderWidth = defBorderWidth;
            }
            float leftBorderWidth = style.LeftBorderWidth.ToPoints();
            if (leftBorderWidth == 0)
            {
                leftBorderWidth = defBorderWidth;
            }
            float bottomBorderWidth = style.BottomBorderWidth.ToPoints();
            if (bottomBorderWidth == 0)
            {
                bottomBorderWidth = defBorderWidth;
            }
            float rightBorderWidth = style.RightBorderWidth.ToPoints();
            if (rightBorderWidth == 0)
            {
                rightBorderWidth = defBorderWidth;
            }

            if (GetBorderStyle(style.DefaultBorderStyle, defBorderColor, defBorderWidth) == BorderLineStyle.None
                && GetBorderStyle(style.TopBorderStyle, topBorderColor, topBorderWidth) == BorderLineStyle.None
                && GetBorderStyle(style.LeftBorderStyle, leftBorderColor, leftBorderWidth) == BorderLineStyle.None
                && GetBorderStyle(style.BottomBorderStyle, bottomBorderColor, bottomBorderWidth) == BorderLineStyle.None
                && GetBorderStyle(style.RightBorderStyle, rightBorderColor, rightBorderWidth) == BorderLineStyle.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// All four paddings are read in inches, so the bounds must be in inches too. defPadding
        /// holds the left padding. There is no clamping, so padding larger than the box leaves a
        /// negative width or height.
        /// </summary>
        internal static void ApplyPadding(IStyle style, ref System.Drawing.RectangleF bounds)
        {
            float defPadding = style.PaddingLeft.ToInches();
            float paddingRight = style.PaddingRight.ToInches();
            float paddingTop = style.PaddingTop.ToInches();
            float paddingBottom = style.PaddingBottom.ToInches();
            bounds.Offset(defPadding, paddingTop);
            bounds.Width = bounds.Width - defPadding - paddingRight;
            bounds.Height = bounds.Height - paddingTop - paddingBottom;
        }

        internal static System.Drawing.Color GetColor(this string color)
        {
            return string.IsNullOrEmpty(color) ? System.Drawing.Color.Transparent : color.ToColor();
        }

        /// <summary>
        /// Matching is case-insensitive. Null or empty input, "none" and "transparent" give
        /// Transparent, and any unrecognized name, including "solid" or "double", gives Solid.
        /// </summary>
        internal static GrapeCity.QuaveRen.Document.Section.PenStyles GetPenStyle(this string penstyle)
        {
            if (string.IsNullOrEmpty(penstyle))
            {
                return GrapeCity.QuaveRen.Document.Section.PenStyles.Transparent;
            }
            switch (penstyle.ToLowerInvariant())
            {
                case "none":
                case "transparent":
                    return GrapeCity.QuaveRen.Document.Section.PenStyles.Transparent;
                case "dot":
                case "dotted":
                    return GrapeCity.QuaveRen.Document.Section.PenStyles.Dot;
                case "dash":
                case "dashed":
                    return GrapeCity.QuaveRen.Document.Section.PenStyles.Dash;
                case "dashdot":
                    return GrapeCity.QuaveRen.Document.Section.PenStyles.DashDot;
                case "dashdotdot":
                    return GrapeCity.QuaveRen.Document.Section.PenStyles.DashDotDot;
                default:
                    return GrapeCity.QuaveRen.Document.Section.PenStyles.Solid;
            }
        }

        internal static short GetPenWidth(this Length length)
        {
            // The twips are divided by 10 and truncated to a short: 1pt is 20 twips and gives 2,
            // and 0.7pt is 14 twips and gives 1.
            return (short)(length.ToTwips() / 10.0f);
        }

        internal static float GetRoundingRadius(this Length radius)
        {
            return radius.ToInches();
        }

        internal static bool NumberEquals(float x, float y)
        {
            // Uses an absolute tolerance of 1e-6, so the test gets relatively stricter as the
            // values get large.
            return Math.Abs(x - y) < 0.000001;
        }

        public static int FromTwipsToPixels(float twips)
        {
            return FromTwipsToPixels(twips, SafeGraphics.HorizontalResolution);
        }

        public static int FromTwipsToPixels(float twips, float dpi)
        {
            // Convert.ToInt32 rounds half to even. At 96 dpi, 1440 twips gives 96 pixels, 15 twips
            // gives 1, and 7.5 twips gives 0.5, which rounds to 0.
            return Convert.ToInt32(twips * dpi / 1440);
        }

        public static int FromInchesToPixels(float inches)
        {
            // Uses only the horizontal resolution, including for vertical distances.
            return Convert.ToInt32(inches * SafeGraphics.HorizontalResolution);
        }

        /// <summary>
        /// A null font never matches. The name comparison is ordinal and case-sensitive, and the
        /// size comparison is exact. The style compared is the raw GetFontStyle result, without the
        /// ValidateStyle step that GetFont applies.
        /// </summary>
        internal static bool FontEquals(this FontEx font, IStyle style)
        {
            if (font == null)
            {
                return false;
            }
            string name = style.FontFamily;
            float size = GetFontSize(style.FontSize);
            System.Drawing.FontStyle fontStyle = GetFontStyle(style.FontStyle, style.FontWeight, style.TextDecoration);
            return font.Name.Equals(name) && font.Size == size && font.Style == fontStyle;
        }

        internal static TextJustify GetTextJustity(string textJustify)
        {
            // Matching is case-insensitive, and any other value, including null, gives Auto.
            return string.Equals(textJustify, "Distribute", StringComparison.InvariantCultureIgnoreCase) ? TextJustify.Distribute : (string.Equals(textJustify, "DistributeAllLines", StringComparison.InvariantCultureIgnoreCase) ? TextJustify.DistributeAllLines : TextJustify.Auto);
        }

        private static bool IsNumeric(object value)
        {
            if (value == null)
            {
                return false;
            }
            // Only these boxed types count as numeric. Byte and SByte are not in the list, so
            // General alignment keeps them on the Left.
            return value is Int16 || value is Int32 || value is Int64 || value is Decimal ||
                    value is UInt16 || value is UInt32 || value is UInt64 || value is Single ||
                    value is Double;
        }

        private static bool IsDate(object value)
        {
            return value is DateTime || value is TimeSpan;
        }

        /// <summary>
        /// The member names must match the style strings for the case-insensitive Enum.Parse, and
        /// their order fixes the values that numeric strings parse to.
        /// </summary>
        private enum BorderDrawingStyle
        {
            None,
            Dotted,
            Dashed,
            Solid,
            Double,
            Groove,
            Ridge,
            Inset,
            WindowInset,
            Outset
        }

        /// <summary>
        /// General is value 0 here, so the string "0" parses as General.
        /// </summary>
        private enum TextAlign
        {
            General,
            Left,
            Center,
            Right,
            Justify
        }
    }
}
