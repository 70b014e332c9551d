/*
 * Translates report item styles into the data-visualization library's style options for plain
 * elements, lines, text, paddings and data points. Lengths are converted from twips to pixels,
 * border styles become dash-array strings, and colors go through DV.CreateColorOption, with empty
 * border colors mapped to null. GetStrokeWidth and GetDashArray are the shared building blocks,
 * and RuleConverter also uses GetDashArray(BorderDrawingStyle) for rule-driven borders.
 */
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.DataVisualization.Options;
using BorderDrawingStyle = GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle;
using FontWeight = GrapeCity.QuaveRen.PageReportModel.FontWeight;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    internal static class StyleConverter
    {
        /// <summary>
        /// This is the same 15 twips-per-pixel factor RuleConverter uses; the two must stay equal
        /// so that rule widths match style widths.
        /// </summary>
        private const float TwipsPerPx = 15f;

        public static _StyleOption GetElementStyle(QuaveRen.Extensibility.Rendering.Components.IStyle style)
        {
            // The background color feeds both backgroundColor and fill, so areas and shapes take
            // the same color; stroke stays null when no border color is set.
            return new _StyleOption
            {
                backgroundColor = DV.CreateColorOption(style.BackgroundColor),
                fill = DV.CreateColorOption(style.BackgroundColor),
                stroke = string.IsNullOrEmpty(style.DefaultBorderColor) ? null : DV.CreateColorOption(style.DefaultBorderColor),
                strokeDasharray = GetDashArray(style),
                strokeWidth = GetStrokeWidth(style),
            };
        }

        public static _LineStyleOption GetLineStyle(QuaveRen.Extensibility.Rendering.Components.IStyle style)
        {
            return new _LineStyleOption
            {
                stroke = string.IsNullOrEmpty(style.DefaultBorderColor) ? null : DV.CreateColorOption(style.DefaultBorderColor),
                strokeWidth = GetStrokeWidth(style),
                strokeDasharray = GetDashArray(style)
            };
        }

        public static _TextStyleOption GetTextStyle(QuaveRen.Extensibility.Rendering.Components.IStyle style)
        {
            // On failure TryParse leaves the enum's zero value instead of throwing; the font style
            // parse ignores case, but the font weight parse is case-sensitive.
            System.Enum.TryParse(style.FontStyle, true, out FontStyle fontStyle);
            System.Enum.TryParse(style.FontWeight, out FontWeight fontWeight);
            // Only "tb-rl", in any case, selects top-to-bottom text; every other value, null
            // included, falls back to left-to-right.
            TextWritingMode writingMode = string.Equals(style.WritingMode, "tb-rl", System.StringComparison.InvariantCultureIgnoreCase) ? TextWritingMode.Tb : TextWritingMode.Lr;
            return new _TextStyleOption
            {
                color = style.Color,
                fontFamily = style.FontFamily,
                fontSize = style.FontSize.ToPoints().ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt",
                fontStyle = fontStyle,
                fontWeight = GetFontWeight(fontWeight),
                textDecoration = GetTextDecorationOption(style),
                writingMode = writingMode
            };
        }

        /// <summary>
        /// Relative weights have no numeric form, so Lighter is pinned to Thin and Bolder to Heavy;
        /// the result is the enum's integer value written as text.
        /// </summary>
        private static string GetFontWeight(FontWeight fontWeight)
        {
            switch (fontWeight)
            {
                case FontWeight.Lighter: fontWeight = FontWeight.Thin; break;
                case FontWeight.Bolder: fontWeight = FontWeight.Heavy; break;
            }
            return ((int)fontWeight).ToString();
        }

        /// <summary>
        /// Each side is converted from twips to pixels on its own; for example, 150 twips of left
        /// padding gives 10.
        /// </summary>
        public static _PaddingOption GetPaddings(QuaveRen.Extensibility.Rendering.Components.IStyle style)
        {
            return new _PaddingOption
            {
                left = style.PaddingLeft.ToTwips() / StyleConverter.TwipsPerPx,
                right = style.PaddingRight.ToTwips() / StyleConverter.TwipsPerPx,
                top = style.PaddingTop.ToTwips() / StyleConverter.TwipsPerPx,
                bottom = style.PaddingBottom.ToTwips() / StyleConverter.TwipsPerPx
            };
        }

        public static float GetStrokeWidth(QuaveRen.Extensibility.Rendering.Components.IStyle style)
        {
            // A border style of "none", in any case, means width 0, whatever DefaultBorderWidth
            // says.
            if (!(style.DefaultBorderStyle.ToLower() == "none"))
            {
                return style.DefaultBorderWidth.ToTwips() / TwipsPerPx;
            }
            return 0f;
        }

        public static string GetDashArray(QuaveRen.Extensibility.Rendering.Components.IStyle style)
        {
            // Parsed ignoring case; Enum.Parse throws if the name is not a BorderDrawingStyle
            // member.
            return GetDashArray((BorderDrawingStyle)System.Enum.Parse(typeof(BorderDrawingStyle), style.DefaultBorderStyle, true));
        }

        public static _DataPointStyleOption GetDataPointStyle(QuaveRen.Extensibility.Rendering.Components.IStyle style, QuaveRen.Extensibility.Rendering.Components.IStyle symbolStyle, SymbolShape symbolShape, double opacity, double symbolOpasity)
        {
            // Only the symbol style's border decides whether symbols get a stroke, a stroke dash
            // array and a stroke width.
            var hasBorder = symbolStyle.DefaultBorderStyle.ToLower() != "none";
            var option = new _DataPointStyleOption
            {
                opacity = opacity,
                fill = string.IsNullOrEmpty(style.BackgroundColor) ? null : DV.CreateColorOption(style.BackgroundColor),
                stroke = string.IsNullOrEmpty(style.DefaultBorderColor) ? null : DV.CreateColorOption(style.DefaultBorderColor),
                strokeWidth = GetStrokeWidthOption(style),
                strokeDasharray = GetDashArray(style),
                strokeOpacity = opacity,
                symbolOpacity = symbolOpasity,
                symbolShape = GetSymbolShape(symbolShape),
                symbolFill = string.IsNullOrEmpty(symbolStyle.BackgroundColor) ? null : DV.CreateColorOption(symbolStyle.BackgroundColor),
                symbolStroke = hasBorder && !string.IsNullOrEmpty(symbolStyle.DefaultBorderColor) ? DV.CreateColorOption(symbolStyle.DefaultBorderColor) : null,
                symbolStrokeWidth = GetStrokeWidth(symbolStyle),
                symbolStrokeDasharray = hasBorder ? GetDashArray(symbolStyle) : null,
                symbolStrokeOpacity = symbolOpasity,
            };
            // GetStrokeWidth already gives 0 when there is no border, but the width is set to null
            // here so that no symbol stroke width is set at all.
            if (!hasBorder)
                option.symbolStrokeWidth = null;
            return option;
        }

        /// <summary>
        /// Dash patterns are comma-separated dash and gap lengths: Dashed gives "4, 4" and
        /// DashDotDot gives "4, 4, 1, 4, 1, 4"; any style not listed gives "0".
        /// </summary>
        public static string GetDashArray(BorderDrawingStyle borderStyle)
        {
            switch (borderStyle)
            {
                case BorderDrawingStyle.Dotted: 
                    return  "1, 1";
                case BorderDrawingStyle.Dashed: 
                    return string.Format("{0}, {1}", 4, 4);
                case BorderDrawingStyle.DashDot: 
                    return string.Format("{0}, {1}, 1, {2}", 4, 4, 4);
                case BorderDrawingStyle.DashDotDot: 
                    return string.Format("{0}, {1}, 1, {2}, 1, {3}", 4, 4, 4, 4);
                default:
                    return "0";
            }
        }

        /// <summary>
        /// These are substring tests on the lowercased text, so a value that holds several keywords
        /// sets several flags.
        /// </summary>
        public static _TextDecorationOption GetTextDecorationOption(QuaveRen.Extensibility.Rendering.Components.IStyle style)
        {
            return new _TextDecorationOption
            {
                lineThrough = style.TextDecoration.ToLowerInvariant().Contains("linethrough"),
                underline = style.TextDecoration.ToLowerInvariant().Contains("underline"),
                overline = style.TextDecoration.ToLowerInvariant().Contains("overline")
            };
        }

        /// <summary>
        /// None maps to null so that no shape is set; every other shape passes its enum name.
        /// </summary>
        private static string GetSymbolShape(SymbolShape symbolShape) 
            => symbolShape == SymbolShape.None ? null : symbolShape.ToString();

        /// <summary>
        /// Repeats the one border width on all four sides, for options that take a width per side.
        /// </summary>
        public static _StrokeWidthOption GetStrokeWidthOption(QuaveRen.Extensibility.Rendering.Components.IStyle style)
        {
            var width = GetStrokeWidth(style);
            return new _StrokeWidthOption
            {
                left = width,
                right = width,
                top = width,
                bottom = width
            };
        }
    }
}
