/*
 * Reads resolved values from an IStyle and turns them into layout numbers and drawing settings:
 * padding sums in twips, per-side border style, width and color, writing direction, alignment
 * enums, a FontInfo and a StringFormatEx. The border helpers share one pattern. They pick the
 * side's value by BorderType, return a neutral result for a null style or an unknown side, and
 * substitute the default when the side's own value is empty. GetStringFormat either takes the
 * format from an extended style, or builds one from basic properties and then passes it through
 * FixStringFormat. FixStringFormat sets wrapping, trimming, alignment, justification and spacing.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Diagnostics;
using TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
    internal static class StyleExtensions
    {
        /// <summary>
        /// Adds only PaddingTop and PaddingBottom, each in twips. For example, 100 and 60 twips of
        /// padding give 160.
        /// </summary>
        public static float VertMarginsAndBorders(this IStyle style)
        {
            return style.PaddingTop.ToTwips() + style.PaddingBottom.ToTwips();
        }

        /// <summary>
        /// Adds only PaddingLeft and PaddingRight, each in twips.
        /// </summary>
        public static float HorzMarginsAndBorders(this IStyle style)
        {
            return style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips();
        }

        public static float GetBorderWidthTwips(this IStyle style, BorderType border)
        {
            return GetBorderWidth(style, border).ToTwips();
        }

        /// <summary>
        /// The default style is resolved first because GetBorderStyle needs it as the fallback for
        /// an empty side. If the side's effective style parses to None, the result is 0 even when a
        /// width is set; otherwise it is the width from GetBorderWidth in twips.
        /// </summary>
        public static float GetActualBorderWidth(this IStyle evaluator, BorderType border)
        {
            var defaultStyle = GetDefaultBorderStyle(evaluator);
            var borderStyle = GetBorderStyle(evaluator, border, defaultStyle);
            var drawingStyle = GrapeCity.QuaveRen.Core.Rendering.Charts.StyleParsers.ParseBorderStyle(borderStyle);
            return drawingStyle == BorderDrawingStyle.None ? 0 : GetBorderWidth(evaluator, border).ToTwips();
        }

        public static string GetBorderStyle(this IStyle evaluator, BorderType border, string defaultStyle)
        {
            // A null style gives "none", so GetActualBorderWidth can still parse a value.
            if (evaluator == null)
                return "none";

            string borderStyle = null;


            switch (border)
            {
                case BorderType.Top:
                    borderStyle = evaluator.TopBorderStyle;
                    break;
                case BorderType.Left:
                    borderStyle = evaluator.LeftBorderStyle;
                    break;
                case BorderType.Right:
                    borderStyle = evaluator.RightBorderStyle;
                    break;
                case BorderType.Bottom:
                    borderStyle = evaluator.BottomBorderStyle;
                    break;
                // Any BorderType other than the four sides returns "none" at once, without falling
                // back to the default.
                default:
                    return "none";
            }

            // A null or empty side style takes on the default passed in by the caller.
            if (string.IsNullOrEmpty(borderStyle))
                borderStyle = defaultStyle;

            return borderStyle;
        }

        public static string GetDefaultBorderStyle(this IStyle evaluator)
        {
            if (evaluator == null)
                return "none";

            return evaluator.DefaultBorderStyle;
        }

        public static Length GetBorderWidth(this IStyle evaluator, BorderType border)
        {
            // A null style or an unknown side yields Length.Empty.
            if (evaluator == null)
                return Length.Empty;

            Length width;
            switch (border)
            {
                case BorderType.Top:
                    width = evaluator.TopBorderWidth;
                    break;
                case BorderType.Left:
                    width = evaluator.LeftBorderWidth;
                    break;
                case BorderType.Right:
                    width = evaluator.RightBorderWidth;
                    break;
                case BorderType.Bottom:
                    width = evaluator.BottomBorderWidth;
                    break;
                default:
                    return Length.Empty;
            }

            // Both an undefined width and a zero width fall back to DefaultBorderWidth. For
            // example, a TopBorderWidth of 0pt with a DefaultBorderWidth of 1pt returns 1pt.
            if (width.IsUndefined || width.ToTwips() == 0)
                width = evaluator.DefaultBorderWidth;

            return width;
        }

        public static Color GetBorderColor(this IStyle evaluator, BorderType border, string defaultColor)
        {
            // The color string is resolved with the same side and default fallback as below, then
            // converted by ToColor.
            return GetBorderColorAsString(evaluator, border, defaultColor).ToColor();
        }

        public static string GetBorderColorAsString(this IStyle evaluator, BorderType border, string defaultColor)
        {
            // A null style yields an empty string, and the default color is not applied.
            if (evaluator == null)
                return string.Empty;

            string color;

            switch (border)
            {
                case BorderType.Top:
                    color = evaluator.TopBorderColor;
                    break;
                case BorderType.Left:
                    color = evaluator.LeftBorderColor;
                    break;
                case BorderType.Right:
                    color = evaluator.RightBorderColor;
                    break;
                case BorderType.Bottom:
                    color = evaluator.BottomBorderColor;
                    break;
                default:
                    return string.Empty;
            }

            // A null or empty side color takes on the default passed in.
            if (string.IsNullOrEmpty(color))
                color = defaultColor;

            return color;
        }

        public static bool IsVertical(this IStyle style)
        {
            // Any writing mode other than lr-tb, compared ignoring case, counts as vertical; a
            // null or empty WritingMode counts as vertical too.
            return !string.Equals(style.WritingMode, "lr-tb", StringComparison.OrdinalIgnoreCase);
        }

        public static bool HasBackgroundImage(this IStyle evaluator)
        {
            if (evaluator == null)
                return false;

            var backgroundImage = evaluator.BackgroundImageValue;

            // A string counts as an image only when it is non-empty. Any other non-null object
            // counts as present.
            if (backgroundImage is string)
            {
                return (backgroundImage as string).Length > 0;
            }
            else
            {
                return backgroundImage != null;
            }
        }

        public static bool IsRightToLeft(this IStyle style)
        {
            if (style == null)
                throw new ArgumentNullException("style");

            // True when the writing mode is anything other than lr-tb, or when the direction is
            // anything other than LTR. So a vertical writing mode also returns true here.
            return !string.Equals(style.WritingMode, "lr-tb", StringComparison.InvariantCultureIgnoreCase)
                || !string.Equals(style.Direction, "LTR", StringComparison.InvariantCultureIgnoreCase);
        }


        public static StringLineAlignmentEx GetVerticalAlignment(this IStyle style, object value)
        {
            if (style == null)
                throw new ArgumentNullException("style");

            // An empty value or Top gives Near, Middle gives Center, and any other text, such as
            // Bottom, gives Far.
            string valueAsString = style.VerticalAlign;
            if (string.IsNullOrEmpty(valueAsString))
                return StringLineAlignmentEx.Near;

            if (string.Equals(valueAsString, "Top", StringComparison.InvariantCultureIgnoreCase))
                return StringLineAlignmentEx.Near;
            else if (string.Equals(valueAsString, "Middle", StringComparison.InvariantCultureIgnoreCase))
                return StringLineAlignmentEx.Center;
            else
                return StringLineAlignmentEx.Far;
        }

        public static StringAlignmentEx GetHorizontalAlignment(this IStyle style, object value)
        {
            if (style == null)
                throw new ArgumentNullException("style");

            string valueAsString = style.TextAlign;
            // With no alignment or General, the value's type decides: numbers, DateTime and
            // TimeSpan align Far, and everything else aligns Near. The parameterless overload
            // passes an empty string, so it resolves General to Near.
            if (string.IsNullOrEmpty(valueAsString) || string.Equals(valueAsString, "General", StringComparison.InvariantCultureIgnoreCase))
            {
                if (IsNumeric(value) || IsDate(value))
                    return StringAlignmentEx.Far;
                else
                    return StringAlignmentEx.Near;
            }
            else if (string.Equals(valueAsString, "Left", StringComparison.InvariantCultureIgnoreCase))
                return StringAlignmentEx.Near;
            else if (string.Equals(valueAsString, "Center", StringComparison.InvariantCultureIgnoreCase))
                return StringAlignmentEx.Center;
            else if (string.Equals(valueAsString, "Justify", StringComparison.InvariantCultureIgnoreCase))
                return StringAlignmentEx.Justify;
            else
                return StringAlignmentEx.Far;
        }

        public static StringLineAlignmentEx GetVerticalAlignment(this IStyle style)
        {
            return GetVerticalAlignment(style, string.Empty);
        }

        public static StringAlignmentEx GetHorizontalAlignment(this IStyle style)
        {
            return GetHorizontalAlignment(style, string.Empty);
        }

        private static bool IsNumeric(object value)
        {
            if (value == null)
                return false;


            return value.IsNumber();
        }

        private static bool IsDate(object value)
        {
            if (value == null)
                return false;

            Type type = value.GetType();
            // Only an exact DateTime or TimeSpan runtime type counts as a date.
            return type == typeof(DateTime) || type == typeof(TimeSpan);
        }

        public static FontInfo GetDrawingFont(this IStyle style)
        {
            FontInfo font = null;
            // An extended style may already carry a FontInfo. A null FontInfo, or a style that is
            // not extended, falls through to building one from the separate font properties.
            if (style as IStyleExtended is IStyleExtended extended)
                font = extended.FontInfo;

            if (font == null)
            {
                // FontSize is converted to points for the FontInfo constructor.
                float sizePoints = style.FontSize.ToPoints();
                font = new FontInfo(style.FontFamily,
                    sizePoints,
                    style.FontStyle,
                    style.FontWeight,
                    style.TextDecoration);
            }

            return font;
        }

        public static StringFormatEx GetStringFormat(this IStyle style, float boundHeight, System.Globalization.CultureInfo reportCulture = null)
        {
            StringFormatEx stringFormat;
            // An extended style supplies the whole format, and FixStringFormat is not applied to
            // it here. A basic style gets a format built from writing mode and alignment, followed
            // by FixStringFormat.
            if (style is IStyleExtended extended)
            {
                stringFormat = extended.GetStringFormat(boundHeight);
            }
            else
            {
                // Falls back to CultureInfo.CurrentCulture when the caller passes no culture.
                stringFormat = style.CreateStringFormatFromNonExtendedStyle(reportCulture ?? System.Globalization.CultureInfo.CurrentCulture, boundHeight);
                style.FixStringFormat(stringFormat);
            }

            return stringFormat;
        }

        private static StringFormatEx CreateStringFormatFromNonExtendedStyle(this IStyle styleEvaluator, System.Globalization.CultureInfo reportCulture, float boundHeight)
        {
            // LineLimit starts as true, and FixStringFormat turns it off for vertical text.
            var stringFormat = new StringFormatEx
            {
                LineLimit = true,
            };

            if (styleEvaluator != null)
            {
                stringFormat.IsVertical = styleEvaluator.IsVertical();
                stringFormat.IsRightToLeft = styleEvaluator.IsRightToLeft();

                // Alignment is set only when the bound height is positive; otherwise the format
                // keeps its defaults here.
                if (boundHeight > 0)
                {
                    stringFormat.LineAlignment = styleEvaluator.GetVerticalAlignment();
                    stringFormat.Alignment = styleEvaluator.GetHorizontalAlignment();
                }
            }

            return stringFormat;
        }

        public static void FixStringFormat(this IStyle style, StringFormatEx stringFormat)
        {
            string strWrapMode = style.WrapMode;

            // NoWrap trims by character unless ShrinkToFit is on, in which case it does no
            // trimming. CharWrap wraps and trims by character. Any other value, including null,
            // wraps and trims by word.
            if (string.Equals(strWrapMode, "NoWrap", StringComparison.InvariantCultureIgnoreCase))
            {
                stringFormat.Trimming = style.ShrinkToFit ? StringTrimmingEx.None : StringTrimmingEx.Character;
                stringFormat.WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap;
            }
            else if (string.Equals(strWrapMode, "CharWrap", StringComparison.InvariantCultureIgnoreCase))
            {
                stringFormat.Trimming = StringTrimmingEx.Character;
                stringFormat.WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap;
            }
            else
            {
                stringFormat.Trimming = StringTrimmingEx.Word;
                stringFormat.WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap;
            }

            // Replaces any horizontal alignment set while creating the format, so on this path it
            // applies whatever the bound height.
            stringFormat.Alignment = style.GetHorizontalAlignment();

            string textJustify = style.TextJustify;
            stringFormat.TextJustify = TextJustifyFromString(textJustify);

            stringFormat.LineSpacing = style.LineSpacing.ToTwips();
            stringFormat.CharacterSpacing = style.CharacterSpacing.ToTwips();

            // UprightInVerticalText is set only when the style implements IUprightTextStyle;
            // otherwise the format keeps its current value.
            if (style is IUprightTextStyle uprightTextStyle)
            {
                stringFormat.UprightInVerticalText = UprightTextModeFromString(uprightTextStyle.UprightInVerticalText);
            }

            // Runs last so that, for vertical text, it overrides the LineLimit set when the format
            // was created.
            if (style.IsVertical())
            {
                stringFormat.LineLimit = false; //  wrap text even if height is large, just to maintain compatability with VS Reports 
                stringFormat.NoClip = false;
            }
        }

        private static TextJustify TextJustifyFromString(string textJustify)
        {
            // Only distribute and distributealllines, ignoring case, change the result. Null or
            // any other value maps to Auto.
            if (string.Equals(textJustify, "distribute", StringComparison.InvariantCultureIgnoreCase))
                return TextJustify.Distribute;
            else if (string.Equals(textJustify, "distributealllines", StringComparison.InvariantCultureIgnoreCase))
                return TextJustify.DistributeAllLines;
            else
                return TextJustify.Auto;
        }

        private static UprightTextMode UprightTextModeFromString(string uprightTextMode)
        {
            // Anything other than Digits or DigitsAndLatinLetters, ignoring case, maps to None,
            // including null.
            if (string.Equals(uprightTextMode, "Digits", StringComparison.InvariantCultureIgnoreCase))
                return UprightTextMode.Digits;
            else if (string.Equals(uprightTextMode, "DigitsAndLatinLetters", StringComparison.InvariantCultureIgnoreCase))
                return UprightTextMode.DigitsAndLatinLetters;
            else
                return UprightTextMode.None;
        }
    }
}
