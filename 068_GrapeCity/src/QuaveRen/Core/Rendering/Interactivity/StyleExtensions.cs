/*
 * Extension methods that turn a report style's raw settings into values the renderer can draw
 * with: padding and border widths in twips, border styles and colours, alignment, writing
 * direction, fonts and string formats. Per-side border values fall back to a caller-supplied or
 * style-wide default when the side's own value is empty. GetStringFormat builds a format from the
 * style, then FixStringFormat applies the style's wrapping, trimming, alignment, spacing and
 * vertical-text settings to it. Styles that implement IStyleExtended supply their own font and
 * string format instead.
 */
using System;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal static partial class StyleExtensions
    {
        /// <summary>
        /// Adds only the top and bottom padding, each converted to twips; border widths are not
        /// part of the sum.
        /// </summary>
        public static float VertMarginsAndBorders(this IStyle style)
        {
            return style.PaddingTop.ToTwips() + style.PaddingBottom.ToTwips();
        }

        /// <summary>
        /// Adds only the left and right padding in twips, like the vertical version.
        /// </summary>
        public static float HorzMarginsAndBorders(this IStyle style)
        {
            return style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips();
        }

        public static float GetBorderWidthTwips(this IStyle style, BorderType border)
        {
            return style.GetBorderWidth(border).ToTwips();
        }

        /// <summary>
        /// A border whose resolved style converts to BorderDrawingStyle.None takes no space, so
        /// this returns 0 whatever width is set. Otherwise it returns the side's width, falling
        /// back to the default width as GetBorderWidth does.
        /// </summary>
        public static float GetActualBorderWidth(this IStyle evaluator, BorderType border)
        {
            if (BorderStyleConverter2.Convert(evaluator.GetBorderStyle(border, evaluator.GetDefaultBorderStyle())) == BorderDrawingStyle.None)
                return 0;
            return evaluator.GetBorderWidth(border).ToTwips();
        }

        /// <summary>
        /// On a null style or a BorderType other than the four sides, this returns "none" and
        /// ignores defaultStyle. A null or empty side style is replaced by defaultStyle, which may
        /// itself be null.
        /// </summary>
        public static string GetBorderStyle(this IStyle evaluator, BorderType border, string defaultStyle)
        {
            if (evaluator == null)
                return "none";

            string result;

            switch (border)
            {
                case BorderType.Top:
                    result = evaluator.TopBorderStyle;
                    break;
                case BorderType.Left:
                    result = evaluator.LeftBorderStyle;
                    break;
                case BorderType.Right:
                    result = evaluator.RightBorderStyle;
                    break;
                case BorderType.Bottom:
                    result = evaluator.BottomBorderStyle;
                    break;
                default:
                    return "none";
            }

            if (string.IsNullOrEmpty(result))
                result = defaultStyle;
            return result;
        }

        public static string GetDefaultBorderStyle(this IStyle evaluator)
        {
            if (evaluator == null)
                return "none";

            return evaluator.DefaultBorderStyle;
        }

        /// <summary>
        /// Returns Length.Empty for a null style or an unknown side.
        /// </summary>
        public static Length GetBorderWidth(this IStyle evaluator, BorderType border)
        {
            if (evaluator == null)
                return Length.Empty;
            Length result;
            switch (border)
            {
                case BorderType.Top:
                    result = evaluator.TopBorderWidth;
                    break;
                case BorderType.Left:
                    result = evaluator.LeftBorderWidth;
                    break;
                case BorderType.Right:
                    result = evaluator.RightBorderWidth;
                    break;
                case BorderType.Bottom:
                    result = evaluator.BottomBorderWidth;
                    break;
                default:
                    return Length.Empty;
            }

            // The break makes this loop run at most once, so it acts as a single fallback. An
            // undefined or zero side width is replaced by DefaultBorderWidth, and that default is
            // returned as is, even if it is also undefined or zero.
            while (result.IsUndefined || result.ToTwips() == 0)
            {
                result = evaluator.DefaultBorderWidth;
                break;
            }

            return result;
        }

        /// <summary>
        /// Parses the colour string from GetBorderColorAsString, so a null style or unknown side
        /// leads to parsing an empty string.
        /// </summary>
        public static Color GetBorderColor(this IStyle evaluator, BorderType border, string defaultColor)
        {
            return evaluator.GetBorderColorAsString(border, defaultColor).ToColor();
        }

        /// <summary>
        /// Resolves the side's colour the same way GetBorderStyle resolves its style, but returns
        /// string.Empty rather than "none" for a null style or an unknown side.
        /// </summary>
        public static string GetBorderColorAsString(this IStyle evaluator, BorderType border, string defaultColor)
        {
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

            if (string.IsNullOrEmpty(color))
                color = defaultColor;
            return color;
        }

        /// <summary>
        /// Any writing mode other than "lr-tb" (case-insensitive), including a null one, counts as
        /// vertical. Unlike most methods here, this does not check for a null style.
        /// </summary>
        public static bool IsVertical(this IStyle style)
        {
            return !string.Equals(style.WritingMode, "lr-tb", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A string value counts only when it is non-empty. Any other non-null object, such as
        /// image data, counts as a background image.
        /// </summary>
        public static bool HasBackgroundImage(this IStyle evaluator)
        {
            if (evaluator == null)
                return false;

            object backgroundImage = evaluator.BackgroundImageValue;
            if (backgroundImage is string)
                return (backgroundImage as string).Length > 0;
            return backgroundImage != null;
        }

        /// <summary>
        /// Text reads left to right only when the writing mode is "lr-tb" and Direction is "LTR".
        /// Every vertical writing mode, and a null or other Direction, gives true.
        /// </summary>
        public static bool IsRightToLeft(this IStyle style)
        {
            if (style == null)
                throw new ArgumentNullException("style");

            if ("lr-tb".Equals(style.WritingMode,
                StringComparison.InvariantCultureIgnoreCase))
            {
                return !"LTR".Equals(style.Direction,
                    StringComparison.InvariantCultureIgnoreCase);
            }

            return true;
        }

        /// <summary>
        /// The value argument is not read here. An empty setting or "Top" gives Near, "Middle"
        /// gives Center, and any other text, such as "Bottom", gives Far.
        /// </summary>
        public static StringLineAlignmentEx GetVerticalAlignment(this IStyle style, object value)
        {
            if (style == null)
                throw new ArgumentNullException("style");

            string alignment = style.VerticalAlign;
            if (string.IsNullOrEmpty(alignment))
                return StringLineAlignmentEx.Near;

            if (alignment.Equals("Top", StringComparison.InvariantCultureIgnoreCase))
                return StringLineAlignmentEx.Near;
            if (alignment.Equals("Middle", StringComparison.InvariantCultureIgnoreCase))
                return StringLineAlignmentEx.Center;

            return StringLineAlignmentEx.Far;
        }

        /// <summary>
        /// An empty setting or "General" aligns by the value's type. DateTime, TimeSpan and values
        /// accepted by IsNumber go to the far side, and everything else, including null, goes to
        /// the near side.
        /// </summary>
        public static StringAlignmentEx GetHorizontalAlignment(this IStyle style, object value)
        {
            if (style == null)
                throw new ArgumentNullException("style");

            string alignment = style.TextAlign;
            if (string.IsNullOrEmpty(alignment) || alignment.Equals("General", StringComparison.InvariantCultureIgnoreCase))
            {
                if (IsNumber(value) || IsDateOrTimeSpan(value))
                    return StringAlignmentEx.Far;
                return StringAlignmentEx.Near;
            }

            if (alignment.Equals("Left", StringComparison.InvariantCultureIgnoreCase))
                return StringAlignmentEx.Near;
            if (alignment.Equals("Center", StringComparison.InvariantCultureIgnoreCase))
                return StringAlignmentEx.Center;
            if (alignment.Equals("Justify", StringComparison.InvariantCultureIgnoreCase))
                return StringAlignmentEx.Justify;

            // Any text not matched above, such as "Right", gives Far.
            return StringAlignmentEx.Far;
        }

        /// <summary>
        /// Passes string.Empty as the value. That is not a DateTime or TimeSpan, so a "General"
        /// setting is decided only by what IsNumber makes of an empty string.
        /// </summary>
        public static StringLineAlignmentEx GetVerticalAlignment(this IStyle style)
        {
            return style.GetVerticalAlignment(string.Empty);
        }

        public static StringAlignmentEx GetHorizontalAlignment(this IStyle style)
        {
            return style.GetHorizontalAlignment(string.Empty);
        }

        private static bool IsDateOrTimeSpan(object value)
        {
            if (value == null)
                return false;
            return value is DateTime || value is TimeSpan;
        }

        /// <summary>
        /// Uses the FontInfo of an IStyleExtended style when it has one. Otherwise, or when that
        /// property is null, it builds a font from the basic style properties, with the size
        /// converted to points.
        /// </summary>
        public static FontInfo GetDrawingFont(this IStyle style)
        {
            FontInfo drawingFont = null;
            if (style is IStyleExtended styleEx)
            {
                drawingFont = styleEx.FontInfo;
            }
            if (drawingFont == null)
            {
                float emSizePoints = style.FontSize.ToPoints();
                drawingFont = new FontInfo(style.FontFamily, emSizePoints, style.FontStyle, style.FontWeight, style.TextDecoration);
            }
            return drawingFont;
        }

        /// <summary>
        /// An IStyleExtended style builds its format from boundHeight, and FixStringFormat is not
        /// applied to it. Other styles get a base format that FixStringFormat then adjusts, so
        /// alignment set in the base format is overwritten by FixStringFormat.
        /// </summary>
        public static StringFormatEx GetStringFormat(this IStyle style, float boundHeight, CultureInfo reportCulture = null)
        {
            StringFormatEx stringFormat;
            if( style is IStyleExtended styleEx )
            {
                stringFormat = styleEx.GetStringFormat(boundHeight);
            }
            else
            {
                stringFormat = InternalGetStringFormat(style, reportCulture ?? CultureInfo.CurrentCulture, boundHeight);
                FixStringFormat (style, stringFormat);
            }
            return stringFormat;
        }

        /// <summary>
        /// LineLimit starts as true. A null style leaves the remaining defaults of StringFormatEx
        /// in place.
        /// </summary>
        private static StringFormatEx InternalGetStringFormat(this IStyle styleEvaluator, CultureInfo reportCulture, float boundHeight)
        {
            var stringFormat = new StringFormatEx
            {
                LineLimit = true,
            };
            if (styleEvaluator != null)
            {
                stringFormat.IsVertical = styleEvaluator.IsVertical();
                stringFormat.IsRightToLeft = styleEvaluator.IsRightToLeft();
                // Alignment is set only for a positive bound height. A zero or negative height
                // keeps the StringFormatEx default alignments.
                if (boundHeight > 0)
                {
                    stringFormat.LineAlignment = GetVerticalAlignment(styleEvaluator);
                    stringFormat.Alignment = GetHorizontalAlignment(styleEvaluator);
                }
            }
            return stringFormat;
        }

        public static void FixStringFormat(this IStyle style, StringFormatEx stringFormat)
        {
            string wrapMode = style.WrapMode;
            // With NoWrap, shrink-to-fit turns trimming off so the text is not cut. Otherwise text
            // that overflows is trimmed at a character.
            if (string.Equals(wrapMode, "NoWrap", StringComparison.InvariantCultureIgnoreCase))
            {
                stringFormat.Trimming = style.ShrinkToFit
                    ? StringTrimmingEx.None
                    : StringTrimmingEx.Character;
                stringFormat.WrapMode = WrapMode.NoWrap;
            }
            else
            {
                if (string.Equals(wrapMode, "CharWrap",
                        StringComparison.InvariantCultureIgnoreCase))
                {
                    stringFormat.Trimming = StringTrimmingEx.Character;
                    stringFormat.WrapMode = WrapMode.CharWrap;
                }
                else
                {
                    // Any other wrap mode, including null or "WordWrap", wraps and trims at word
                    // boundaries.
                    stringFormat.Trimming = StringTrimmingEx.Word;
                    stringFormat.WrapMode = WrapMode.WordWrap;
                }
            }

            // Uses the parameterless overload, so a "General" alignment is resolved as if the
            // value were an empty string.
            stringFormat.Alignment = style.GetHorizontalAlignment();
            stringFormat.TextJustify = GetTextJustify(style.TextJustify);

            stringFormat.LineSpacing = style.LineSpacing.ToTwips();
            stringFormat.CharacterSpacing = style.CharacterSpacing.ToTwips();

            // Vertical text turns off both LineLimit and NoClip. This replaces the LineLimit =
            // true set by InternalGetStringFormat.
            if (style.IsVertical())
            {
                stringFormat.LineLimit = false;
                stringFormat.NoClip = false;
            }
        }

        /// <summary>
        /// Matches "distribute" and "distributealllines" without regard to case. Null and any other
        /// text map to Auto.
        /// </summary>
        private static TextJustify GetTextJustify(string textJustify)
        {
            if (string.Equals(textJustify, "distribute", StringComparison.InvariantCultureIgnoreCase))
                return TextJustify.Distribute;
            if (string.Equals(textJustify, "distributealllines", StringComparison.InvariantCultureIgnoreCase))
                return TextJustify.DistributeAllLines;

            return TextJustify.Auto;
        }
    }
}
