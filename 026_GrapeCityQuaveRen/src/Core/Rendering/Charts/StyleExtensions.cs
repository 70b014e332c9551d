/*
 * Extension helpers that turn an IStyle's string and Length properties into the values a chart
 * renderer draws with: padding and border sizes in twips, per-side border style, width and color
 * with fallbacks to the style's defaults, text direction and alignment, a font description and a
 * configured StringFormatEx. Border queries share one pattern: pick the side's own property and,
 * if it is empty, undefined or zero, use the caller's or the style's default. GetStringFormat
 * builds the format in two steps: GetStringFormatFromIStyle sets flags, alignment and digit
 * substitution, then FixStringFormat applies wrapping, trimming, justification and spacing, and
 * finally clears line-limit and no-clip flags for vertical text.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.Drawing;
using TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static partial class StyleExtensions
    {
        /// <summary>
        /// Adds only the top and bottom padding, each converted to twips.
        /// </summary>
        public static float VertMarginsAndBorders(this IStyle style)
        {
            return style.PaddingTop.ToTwips() + style.PaddingBottom.ToTwips();
        }//method

        /// <summary>
        /// Adds only the left and right padding, each converted to twips.
        /// </summary>
        public static float HorzMarginsAndBorders(this IStyle style)
        {
            return style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips();
        }//method

        /// <summary>
        /// Returns the resolved width, including GetBorderWidth's fallback to DefaultBorderWidth,
        /// in twips.
        /// </summary>
        public static float GetBorderWidthTwips(this IStyle style, BorderType border)
        {
            return style.GetBorderWidth(border).ToTwips();
        }//method

        /// <summary>
        /// A side whose resolved style parses to None is reported as 0 wide, whatever width it
        /// declares. Otherwise the width comes from GetBorderWidth. Example: Top style "Solid" with
        /// TopBorderWidth 0 and DefaultBorderWidth 1pt gives 20 twips.
        /// </summary>
        public static float GetActualBorderWidth(
            this IStyle evaluator,
            BorderType border)
        {
            // The side's style falls back to the style's DefaultBorderStyle when the side has none
            // set.
            BorderDrawingStyle DrawingStyle = StyleParsers.ParseBorderStyle(evaluator.GetBorderStyle(border, evaluator.GetDefaultBorderStyle()));
            if (DrawingStyle == BorderDrawingStyle.None) return 0;
            Length StyleWidth = evaluator.GetBorderWidth(border);
            return StyleWidth.ToTwips();
        }//method

        public static string GetBorderStyle(this IStyle evaluator, BorderType border, string defaultStyle)
        {
            // A null style, or a BorderType other than the four sides, resolves to "none" rather
            // than to the default.
            if (evaluator == null) return "none";
            string Result;
            switch (border)
            {
                case BorderType.Top:
                    Result = evaluator.TopBorderStyle;
                    break;
                case BorderType.Left:
                    Result = evaluator.LeftBorderStyle;
                    break;
                case BorderType.Right:
                    Result = evaluator.RightBorderStyle;
                    break;
                case BorderType.Bottom:
                    Result = evaluator.BottomBorderStyle;
                    break;
                default:
                    return "none";
            }//switch

            // A null or empty side style is replaced by defaultStyle, which may itself be null.
            if (string.IsNullOrEmpty(Result)) Result = defaultStyle;
            return Result;
        }//method

        public static string GetDefaultBorderStyle(this IStyle evaluator)
        {
            if (evaluator == null) return "none";
            return evaluator.DefaultBorderStyle;
        }//method

        /// <summary>
        /// A null style or an unknown side gives Length.Empty instead of the default width.
        /// </summary>
        public static Length GetBorderWidth(this IStyle evaluator, BorderType border)
        {
            if (evaluator == null) return Length.Empty;
            Length Result;
            switch (border)
            {
                case BorderType.Top:
                    Result = evaluator.TopBorderWidth;
                    break;
                case BorderType.Left:
                    Result = evaluator.LeftBorderWidth;
                    break;
                case BorderType.Right:
                    Result = evaluator.RightBorderWidth;
                    break;
                case BorderType.Bottom:
                    Result = evaluator.BottomBorderWidth;
                    break;
                default:
                    return Length.Empty;
            }//switch

            // An undefined or zero side width is replaced by DefaultBorderWidth, so a side cannot
            // be set to zero while the default is non-zero. Example: TopBorderWidth 0pt and
            // DefaultBorderWidth 2pt give 2pt.
            if (Result.IsUndefined || Result.ToTwips() == 0) Result = evaluator.DefaultBorderWidth;
            return Result;
        }//method

        /// <summary>
        /// The resolved string, including the fallback to defaultColor, is converted by ToColor.
        /// </summary>
        public static System.Drawing.Color GetBorderColor(this IStyle evaluator, BorderType border, string defaultColor)
        {
            return GetBorderColorAsString(evaluator, border, defaultColor).ToColor();
        }//method

        public static string GetBorderColorAsString(this IStyle evaluator, BorderType border, string defaultColor)
        {
            // A null style or an unknown side gives an empty string, not defaultColor.
            if (evaluator == null) return string.Empty;
            string Result;
            switch (border)
            {
                case BorderType.Top:
                    Result = evaluator.TopBorderColor;
                    break;
                case BorderType.Left:
                    Result = evaluator.LeftBorderColor;
                    break;
                case BorderType.Right:
                    Result = evaluator.RightBorderColor;
                    break;
                case BorderType.Bottom:
                    Result = evaluator.BottomBorderColor;
                    break;
                default:
                    return string.Empty;
            }//switch

            if (string.IsNullOrEmpty(Result)) Result = defaultColor;
            return Result;
        }//method

        public static bool IsVertical(this IStyle style)
        {
            // Any writing mode other than "lr-tb", including a null or empty one, counts as
            // vertical.
            return !string.Equals(style.WritingMode, "lr-tb", StringComparison.OrdinalIgnoreCase);
        }//method

        public static bool HasBackgroundImage(this IStyle evaluator)
        {
            if (evaluator == null) return false;
            object Image = evaluator.BackgroundImageValue;
            // An empty string counts as no image; any other non-null value, of any type, counts as
            // an image.
            if (Image is string) return ((string)Image).Length > 0;
            return Image != null;
        }//method

        public static bool IsRightToLeft(this IStyle style)
        {
            if (style == null) throw new ArgumentNullException(nameof(style));
            // Horizontal "lr-tb" text is right-to-left unless Direction equals "LTR", so a null
            // Direction also gives true; every other writing mode always gives true.
            if (string.Equals(style.WritingMode, "lr-tb", StringComparison.InvariantCultureIgnoreCase))
                return !string.Equals(style.Direction, "LTR", StringComparison.InvariantCultureIgnoreCase);
            return true;
        }//method

        public static StringAlignmentEx GetVerticalAlignment(this IStyle style, object value)
        {
            if (style == null) throw new ArgumentNullException(nameof(style));
            // An empty value or "Top" maps to Near and "Middle" to Center; "Bottom" and any
            // unknown value map to Far. The value argument does not affect the result.
            string ALignment = style.VerticalAlign;
            if (string.IsNullOrEmpty(ALignment)) return StringAlignmentEx.Near;
            if (string.Equals(ALignment, "Top", StringComparison.InvariantCultureIgnoreCase))
                return StringAlignmentEx.Near;
            if (string.Equals(ALignment, "Middle", StringComparison.InvariantCultureIgnoreCase))
                return StringAlignmentEx.Center;
            return StringAlignmentEx.Far;
        }//method

        public static StringAlignmentEx GetHorizontalAlignment(this IStyle style, object value)
        {
            if (style == null) throw new ArgumentNullException(nameof(style));
            string Well = style.TextAlign;
            // With "General" or no alignment set, the value's type decides: dates, numbers and
            // times align Far (right), everything else Near.
            if (string.IsNullOrEmpty(Well) || string.Equals(Well, "General", StringComparison.InvariantCultureIgnoreCase))
            {
                if (IsDateOrNumber(value) || IsTime(value)) return StringAlignmentEx.Far;
                return StringAlignmentEx.Near;
            }
            // "Justify" aligns Near here; the justification itself is set by FixStringFormat
            // through IsJustified.
            if (string.Equals(Well, "Left", StringComparison.InvariantCultureIgnoreCase) ||
                string.Equals(Well, "Justify", StringComparison.InvariantCultureIgnoreCase))
                return StringAlignmentEx.Near;
            if (string.Equals(Well, "Center", StringComparison.InvariantCultureIgnoreCase))
                return StringAlignmentEx.Center;
            // "Right" and any unrecognised alignment fall through to Far.
            return StringAlignmentEx.Far;
        }//method

        public static StringAlignmentEx GetVerticalAlignment(this IStyle style)
        {
            return style.GetVerticalAlignment(string.Empty);
        }//method

        /// <summary>
        /// Passes an empty string as the value; IsTime returns false for it, so under General
        /// alignment the result rests on IsDateOrNumber alone.
        /// </summary>
        public static StringAlignmentEx GetHorizontalAlignment(this IStyle style)
        {
            return style.GetHorizontalAlignment(string.Empty);
        }//method

        /// <summary>
        /// True for both DateTime and TimeSpan values, which then align like numbers under General
        /// alignment.
        /// </summary>
        private static bool IsTime(object value)
        {
            switch (value)
            {
                case null:
                    return false;
                case DateTime _:
                    return true;
                default:
                    return value is TimeSpan;
            }//switch
        }//method

        public static FontInfo GetDrawingFont(this IStyle style)
        {
            // A style implementing IStyleExtended supplies its own FontInfo; only when that is
            // missing is one built from the plain style properties, with the font size converted
            // to points.
            FontInfo info = (style as IStyleExtended)?.FontInfo;
            if (info == null)
            {
                float pts = style.FontSize.ToPoints();
                info = new FontInfo(
                    style.FontFamily,
                    pts,
                    style.FontStyle,
                    style.FontWeight,
                    style.TextDecoration);
            }//if
            return info;
        }//method

        public static StringFormatEx GetStringFormat(
            this IStyle style,
            float boundHeight,
            CultureInfo reportCulture = null)
        {
            // An IStyleExtended style builds its own format, so neither the culture nor
            // FixStringFormat is applied on that path.
            var seStyle = style as IStyleExtended;
            if (seStyle != null) return seStyle.GetStringFormat(boundHeight);

            // A null reportCulture falls back to the thread's current culture, which then drives
            // digit substitution.
            StringFormatEx sf = GetStringFormatFromIStyle(style, reportCulture ?? CultureInfo.CurrentCulture, boundHeight);
            FixStringFormat(style, sf);
            return sf;
        }//method

        private static StringFormatEx GetStringFormatFromIStyle(
            this IStyle styleEvaluator,
            CultureInfo reportCulture,
            float boundHeight)
        {
            // LineLimit is always set here; FixStringFormat later removes it again for vertical
            // text.
            StringFormatFlagsEx flags = StringFormatFlagsEx.LineLimit;
            if (styleEvaluator != null && styleEvaluator.IsVertical()) flags |= StringFormatFlagsEx.DirectionVertical;
            if (styleEvaluator != null && styleEvaluator.IsRightToLeft()) flags |= StringFormatFlagsEx.DirectionRightToLeft;
            StringFormatEx sf = new StringFormatEx();
            // Alignment is set only when the bounds have a positive height; otherwise
            // StringFormatEx keeps its own default alignments.
            if (styleEvaluator != null && boundHeight > 0)
            {
                sf.LineAlignment = styleEvaluator.GetVerticalAlignment();
                sf.Alignment = styleEvaluator.GetHorizontalAlignment();
            }//if
            // Flags are added to whatever the new format already holds rather than replacing them.
            sf.FormatFlags |= flags;
            // Digit substitution is applied only when TextLayoutService reports one for this style
            // and culture.
            if (styleEvaluator != null && TextLayoutService.GetDigitSubstitution(
                    styleEvaluator,
                    reportCulture,
                    out int langId,
                    out StringDigitSubstituteEx substitute))
                    sf.SetDigitSubstitution(langId, substitute);
            return sf;
        }//method

        public static void FixStringFormat(this IStyle style, StringFormatEx stringFormat)
        {
            // A null or unrecognised wrap mode takes the final branch, so word wrapping with word
            // trimming is the default.
            string wrapMode = style.WrapMode;
            if (string.Equals(wrapMode, "NoWrap", StringComparison.InvariantCultureIgnoreCase))
            {
                // With ShrinkToFit the text is not trimmed, since it is expected to be scaled down
                // to fit instead.
                stringFormat.Trimming = style.ShrinkToFit ? StringTrimmingEx.None : StringTrimmingEx.Character;
                stringFormat.WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap;
            }
            else if (string.Equals(wrapMode, "CharWrap", StringComparison.InvariantCultureIgnoreCase))
                stringFormat.Trimming = StringTrimmingEx.Character;
            else
            {//SVR-1346 - Wordwrap should be default
                stringFormat.Trimming = StringTrimmingEx.Word;
                stringFormat.WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap;
            }//else

            // Justification is driven by TextAlign alone, even though GetHorizontalAlignment maps
            // "justify" to Near.
            stringFormat.IsJustified = string.Equals(style.TextAlign, "justify", StringComparison.InvariantCultureIgnoreCase);
            stringFormat.TextJustify = GetTextJustify(style.TextJustify);
            // Both spacings are stored in twips, the same unit as the padding and border helpers.
            stringFormat.LineSpacing = style.LineSpacing.ToTwips();
            stringFormat.CharacterSpacing = style.CharacterSpacing.ToTwips();

            if (!style.IsVertical()) return;
            // Vertical text must not be limited to whole lines or clipped, so both flags are
            // cleared; this relies on running after the flags were set in
            // GetStringFormatFromIStyle.
            stringFormat.FormatFlags &= ~(StringFormatFlagsEx.LineLimit | StringFormatFlagsEx.NoClip);
        }//method

        private static TextJustify GetTextJustify(string textJustify)
        {
            if (string.Equals(textJustify, "distribute", StringComparison.InvariantCultureIgnoreCase))
                return TextJustify.Distribute;
            if (string.Equals(textJustify, "distributealllines", StringComparison.InvariantCultureIgnoreCase))
                return TextJustify.DistributeAllLines;
            // Null, empty and unrecognised values all map to Auto.
            return TextJustify.Auto;
        }//method
    }//class
}//namespace
