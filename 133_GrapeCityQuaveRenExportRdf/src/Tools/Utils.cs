/*
 * Static helpers that turn report style values into RDF page values: visibility tests, fonts, text
 * alignment, border and pen styles, padding, colours and unit conversions. Most string inputs are
 * matched without regard to case. Names that cannot be parsed, and empty strings, fall back to a
 * default such as Left, None, Solid, Auto or Transparent instead of failing. GetFont and
 * FontEquals derive size and style through the same private helpers, so a font built from a style
 * compares equal to that style later.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Tools;
using FontStyle = GrapeCity.QuaveRen.Document.Drawing.FontStyle;

namespace GrapeCity.QuaveRen.Export.Rdf.Tools
{
    internal static class Utils
    {
        /// <summary>
        /// Parsed case-insensitively from border style strings; Solid, Groove, Ridge, Inset,
        /// WindowInset and Outset all take the solid mapping in GetBorderStyle.
        /// </summary>
        private enum BorderDrawingStyle
        {
            None = 0,
            Dotted = 1,
            Dashed = 2,
            Solid = 3,
            Double = 4,
            Groove = 5,
            Ridge = 6,
            Inset = 7,
            WindowInset = 8,
            Outset = 9
        }

        /// <summary>
        /// Parsed case-insensitively from the style's alignment string; General is resolved from
        /// the value's runtime type.
        /// </summary>
        private enum TextAlign
        {
            General,
            Left,
            Center,
            Right,
            Justify,
        }

        /// <summary>
        /// An area is hidden when it is collapsible and explicitly not visible, or when its report
        /// item is marked Hidden; a null report item or a non-collapsible area counts as visible.
        /// </summary>
        internal static bool IsHidden(ILayoutArea layoutarea)
        {
            if ((layoutarea as ILayoutAreaCollapsible)?.Visible == false ||
                    layoutarea.ReportItem?.Hidden == true)
                return true;
            return false;
        }

        /// <summary>
        /// Determines whether <paramref name="layoutArea"/> is text box which should be hidden if its value is "False".
        /// </summary>
        internal static bool IsDelayedVisibilityTextBox(ILayoutArea layoutArea)
        {
            var textBox = layoutArea.ReportItem as ITextBox;
            if (textBox == null)
                return false;
            // True only when the VisibilityByValue bit is set; non-text-box items always return
            // false.
            return (textBox.Characteristics & TextBoxCharacteristics.VisibilityByValue) ==
                   TextBoxCharacteristics.VisibilityByValue;
        }
        /// <summary>
        /// A null report gives null; otherwise a fixed static PDF device is returned, and only
        /// Pagination is taken from settings.
        /// </summary>
        internal static TargetDevice GetTargetDevice(IReport report, Settings settings)
        {
            if (report == null)
                return null;
            return new TargetDevice(
                TargetDeviceKind.PDF,
                InteractivityType.Static,
                new SupportedPageInfo(-1, -1, -1, -1, -1, -1),
                settings.Pagination,
                true);
        }

        /// <summary>
        /// Builds both the descriptive fields used by FontEquals and the drawing font, from the
        /// same size and style derivation.
        /// </summary>
        internal static FontEx GetFont(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style)
        {
            var fontSize = GetFontSize(style.FontSize);
            var fontStyle = GetFontStyle(style.FontStyle, style.FontWeight, style.TextDecoration);
            var font = new Document.Drawing.Font(style.FontFamily, fontSize, fontStyle);

            return new FontEx
            {
                Name = style.FontFamily,
                Size = fontSize,
                Style = fontStyle,
                Font = font,
            };
        }

        private static float GetFontSize(Length fontSize)
        {
            // An invalid or non-positive size falls back to 10 points; for example, 0pt gives 10.
            if (fontSize.IsValid && fontSize.ToPoints() > 0)
                return fontSize.ToPoints();
            return 10f;
        }

        private static FontStyle GetFontStyle(string strFontStyle, string fontWeight, string textDecoration)
        {
            FontStyle style = FontStyle.Regular;

            // Only the exact word "italic" counts, ignoring case; other values leave the style
            // upright.
            if (System.String.Compare(strFontStyle, "italic", StringComparison.OrdinalIgnoreCase) == 0)
            {
                style |= FontStyle.Italic;
            }
            // Example: "SemiBold" or "Heavy" adds Bold, while "Medium" or "Normal" does not.
            var boldList = new[] { "bold", "semibold", "extrabold", "heavy", "bolder" };
            if (Array.Exists(boldList, v => v == fontWeight.ToLowerInvariant()))
            {
                style |= FontStyle.Bold;
            }
            // Substring tests allow combined values; "Underline LineThrough" sets both Underline
            // and Strikeout.
            textDecoration = textDecoration.ToLowerInvariant();
            if (textDecoration.Contains("linethrough"))
            {
                style |= FontStyle.Strikeout;
            }
            if (textDecoration.Contains("underline"))
            {
                style |= FontStyle.Underline;
            }
            return style;
        }

        /// <summary>
        /// Empty input gives Left. Names that Enum.Parse rejects throw ArgumentException, which is
        /// caught, so the result stays Left.
        /// </summary>
        internal static Document.Section.TextAlignment GetTextAlign(string align, object textValue)
        {
            Document.Section.TextAlignment textAlignResult = Document.Section.TextAlignment.Left;
            if (string.IsNullOrEmpty(align))
                return Document.Section.TextAlignment.Left;
            try
            {
                switch ((TextAlign)(Enum.Parse(typeof(TextAlign), align, true)))
                {
                    case TextAlign.Center:
                        textAlignResult = Document.Section.TextAlignment.Center;
                        break;
                    case TextAlign.Justify:
                        textAlignResult = Document.Section.TextAlignment.Justify;
                        break;
                    case TextAlign.Right:
                        textAlignResult = Document.Section.TextAlignment.Right;
                        break;
                    case TextAlign.Left:
                        textAlignResult = Document.Section.TextAlignment.Left;
                        break;
                    case TextAlign.General:
                        // General right-aligns by runtime type: the int 42 or a DateTime gives
                        // Right, while the string "42" gives Left.
                        textAlignResult = IsNumeric(textValue) || IsDate(textValue)
                            ? Document.Section.TextAlignment.Right
                            : Document.Section.TextAlignment.Left;
                        break;
                }
            }
            catch (ArgumentException)
            {
            }
            return textAlignResult;
        }
        /// <summary>
        /// Widths are compared in the caller's units; NeedRenderBorder passes points.
        /// </summary>
        internal static BorderLineStyle GetBorderStyle(string borderStyle, Color borderColor, float borderWidth)
        {
            BorderLineStyle border = BorderLineStyle.None;
            // Any of these (no style, zero alpha, empty colour, zero width, or the literal "None")
            // yields None before parsing.
            if (string.IsNullOrEmpty(borderStyle) || borderColor.A == 0
                || borderColor == Color.Empty || borderWidth == 0 || borderStyle == "None")
                return border;

            try
            {
                switch ((BorderDrawingStyle)(Enum.Parse(typeof(BorderDrawingStyle), borderStyle, ignoreCase: true)))
                {
                    case BorderDrawingStyle.None:
                        border = BorderLineStyle.None;
                        break;
                    case BorderDrawingStyle.Dashed:
                        // Example: a 3pt Dashed border gives ThickDash, and 2pt gives Dash.
                        border = borderWidth > 2 ? BorderLineStyle.ThickDash : BorderLineStyle.Dash;
                        break;
                    case BorderDrawingStyle.Dotted:
                        border = borderWidth > 2 ? BorderLineStyle.ThickDot : BorderLineStyle.Dot;
                        break;
                    case BorderDrawingStyle.Double:
                        border = borderWidth > 2 ? BorderLineStyle.ThickDouble : BorderLineStyle.Double;
                        break;
                    default:
                        // Example: a 5pt Solid border gives ExtraThickSolid, 3pt gives ThickSolid,
                        // and 1pt gives Solid.
                        border = borderWidth > 4 ? BorderLineStyle.ExtraThickSolid
                            : borderWidth > 2 ? BorderLineStyle.ThickSolid
                            : BorderLineStyle.Solid;
                        break;
                }
            }
            catch (ArgumentException)
            {
            }
            return border;
        }
        /// <summary>
        /// Resolves each side's colour and width against the defaults and returns true as soon as
        /// any of the five styles maps to something other than None.
        /// </summary>
        internal static bool NeedRenderBorder(IStyle style)
        {
            if (style == null)
                return false;
            var colorDefault = GetColor(style.DefaultBorderColor);
            var colorTop = GetColor(style.TopBorderColor);
            // Transparency is tested by ARGB value, so a parsed transparent colour also falls back
            // to the default colour.
            if (colorTop.IsEmpty || colorTop.ToArgb() == Color.Transparent.ToArgb())
                colorTop = colorDefault;
            var colorLeft = GetColor(style.LeftBorderColor);
            if (colorLeft.IsEmpty || colorLeft.ToArgb() == Color.Transparent.ToArgb())
                colorLeft = colorDefault;
            var colorBottom = GetColor(style.BottomBorderColor);
            if (colorBottom.IsEmpty || colorBottom.ToArgb() == Color.Transparent.ToArgb())
                colorBottom = colorDefault;
            var colorRight = GetColor(style.RightBorderColor);
            if (colorRight.IsEmpty || colorRight.ToArgb() == Color.Transparent.ToArgb())
                colorRight = colorDefault;

            var bdWidthDefault = style.DefaultBorderWidth.ToPoints();
            var bdWidthTop = style.TopBorderWidth.ToPoints();
            // A zero side width means the side is unset and inherits the default width.
            if (bdWidthTop == 0) bdWidthTop = bdWidthDefault;
            var bdWidthLeft = style.LeftBorderWidth.ToPoints();
            if (bdWidthLeft == 0) bdWidthLeft = bdWidthDefault;
            var bdWidthBottom = style.BottomBorderWidth.ToPoints();
            if (bdWidthBottom == 0) bdWidthBottom = bdWidthDefault;
            var bdWidthRight = style.RightBorderWidth.ToPoints();
            if (bdWidthRight == 0) bdWidthRight = bdWidthDefault;

            if (GetBorderStyle(style.DefaultBorderStyle, colorDefault, bdWidthDefault) ==
                BorderLineStyle.None
                && GetBorderStyle(style.TopBorderStyle, colorTop, bdWidthTop) ==
                BorderLineStyle.None
                && GetBorderStyle(style.LeftBorderStyle, colorLeft, bdWidthLeft) ==
                BorderLineStyle.None
                && GetBorderStyle(style.BottomBorderStyle, colorBottom, bdWidthBottom) ==
                BorderLineStyle.None
                && GetBorderStyle(style.RightBorderStyle, colorRight, bdWidthRight) ==
                BorderLineStyle.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Padding is read in inches and assumes bounds are in inches. Example: bounds (1,1,3,2)
        /// with 0.1 padding on every side become (1.1,1.1,2.8,1.8).
        /// </summary>
        internal static void ApplyPadding(IStyle style, ref RectangleF bounds)
        {
            var p_left = style.PaddingLeft.ToInches();
            var p_right = style.PaddingRight.ToInches();
            var p_top = style.PaddingTop.ToInches();
            var p_bottom = style.PaddingBottom.ToInches();

            bounds.Offset(p_left, p_top);
            bounds.Width = bounds.Width - p_left - p_right;
            bounds.Height = bounds.Height - p_top - p_bottom;
        }

        internal static Color GetColor(string color)
        {
            // An unset colour is Transparent, which callers treat as "do not paint".
            return !string.IsNullOrEmpty(color) ? ColorExtension.ToColor(color) : Color.Transparent;
        }

        internal static PenStyles GetPenStyle(string penstyle)
        {
            if (string.IsNullOrEmpty(penstyle))
                return PenStyles.None;
            // Example: "Dotted" and "dot" both give Dot, and an unknown name such as "Double"
            // gives Solid.
            switch (penstyle.ToLowerInvariant())
            {
                case "none":
                case "transparent":
                    return PenStyles.None;
                case "dot":
                case "dotted":
                    return PenStyles.Dot;
                case "dash":
                case "dashed":
                    return PenStyles.Dash;
                case "dashdot":
                    return PenStyles.DashDot;
                case "dashdotdot":
                    return PenStyles.DashDotDot;
                default:
                    return PenStyles.Solid;
            }
        }

        /// <summary>
        /// Calculates pen width as a tenth of the length in twips (1/1440 of inch)
        /// </summary>
        /// <param name="length">The length of pen.</param>
        /// <returns>The width of the pen.</returns>
        internal static short GetPenWidth(Length length)
        {
            // Integer truncation after division: 1pt is 20 twips and gives 2, while 0.25pt is 5
            // twips and gives 0.
            return (short)(length.ToTwips() / 10);
        }

        internal static float GetRoundingRadius(Length radius)
        {
            return radius.ToInches();
        }

        internal static bool NumberEquals(float x, float y)
        {
            // Uses an absolute tolerance, suited to inch-scale values.
            return Math.Abs(x - y) < 1e-6;
        }

        /// <summary>
        /// Compares font's name, size and style with state of <paramref name="style"/>.
        /// </summary>
        /// <returns>true, if all of them equal.</returns>
        internal static bool FontEquals(this FontEx font, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style)
        {
            // A null font gives false, so callers treat it as a font change; the name comparison
            // is case-sensitive.
            if (font == null)
                return false;
            var name = style.FontFamily;
            var size = GetFontSize(style.FontSize);
            var fontstyle = GetFontStyle(style.FontStyle, style.FontWeight, style.TextDecoration);

            return font.Name.Equals(name) && font.Size == size && font.Style == fontstyle;
        }

        /// <summary>
        /// Only the two distribute names are recognised, ignoring case; null or any other value
        /// gives Auto.
        /// </summary>
        internal static Document.Section.TextJustify GetTextJustity(string textJustify)
        {
            if (string.Equals(textJustify, "Distribute", StringComparison.InvariantCultureIgnoreCase))
                return Document.Section.TextJustify.Distribute;

            if (string.Equals(textJustify, "DistributeAllLines", StringComparison.InvariantCultureIgnoreCase))
                return Document.Section.TextJustify.DistributeAllLines;
            return Document.Section.TextJustify.Auto;
        }

        private static bool IsNumeric(object value)
        {
            if (value == null) return false;
            // Type test on the boxed value; byte and sbyte are not in the list and count as
            // non-numeric.
            return value is short || value is int || value is long ||
                value is decimal || value is ushort || value is uint
                || value is ulong || value is float || value is double;
        }

        private static bool IsDate(object value)
        {
            if (value == null)
                return false;
            // TimeSpan is grouped with DateTime, so both right-align under General.
            return value is DateTime || value is TimeSpan;
        }

        public static int FromTwipsToPixels(float twips, float dpi)
        {
            // Convert.ToInt32 rounds half to even: 1440 twips at 96 dpi gives 96, and 7.5 twips at
            // 96 dpi gives exactly 0.5, which rounds to 0.
            return Convert.ToInt32((twips * dpi) / GrapeCity.QuaveRen.Export.Rdf.Renderer.BarcodeRenderer.TWIPSPERINCH);
        }
    }
}
