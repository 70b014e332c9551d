/*
 * Answers questions about a report style's background and borders so that Word output can tell
 * what to draw and how much width borders take up. Each side's border style, color and width comes
 * from that side's own value, or from the style's default when the side value is empty. The side
 * getters feed the Has*Border checks, and those gate the Actual* widths, which return zero for any
 * side with no visible border. GetOoxmlFontSize turns the font size into the text that Open XML
 * expects.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Export.Word.Extensions
{
    internal static class StyleExtension
    {
        /// <summary>
        /// A background counts only if the color is set, differs from
        /// DocxConstants.TransparentColor, and is not a nine-character value starting with "#00".
        /// So "#00FFFFFF" counts as no background, while "#FFFFFFFF" and "#FFFFFF" count as one.
        /// </summary>
        public static bool HasBackground(this IStyle style) =>
            style is not null && // Понадобилось проверить ссылку перед тем как спросить у нея свойство 
            string.IsNullOrEmpty(style.BackgroundColor) == false &&
            style.BackgroundColor != DocxConstants.TransparentColor &&
            (style.BackgroundColor.Length != 9 || style.BackgroundColor.StartsWith("#00") == false); // TransparentColor

        /// <summary>
        /// Returns true as soon as any side's effective color, width or style differs from the left
        /// side's. Colors and styles are compared as exact, case-sensitive strings. A null style
        /// returns false.
        /// </summary>
        public static bool HasDifferentBorders(this IStyle style)
        {
            if (style is null) return false;

            // These are effective values after the default fallback, so a side left empty matches
            // a left side that has the same default.
            var borderColor = style.GetLeftBorderColor();
            if (borderColor != style.GetTopBorderColor() || borderColor != style.GetRightBorderColor() || borderColor != style.GetBottomBorderColor())
                return true;

            var borderWidth = style.GetLeftBorderWidth();
            if (borderWidth != style.GetTopBorderWidth() || borderWidth != style.GetRightBorderWidth() || borderWidth != style.GetBottomBorderWidth())
                return true;

            var borderStyle = style.GetLeftBorderStyle();
            if (borderStyle != style.GetTopBorderStyle() ||
                borderStyle != style.GetRightBorderStyle() ||
                borderStyle != style.GetBottomBorderStyle())
                return true;

            return false;
        }

        /// <summary>
        /// True if at least one side passes its own visibility check. A null style returns false
        /// before any side is examined.
        /// </summary>
        public static bool HasBorders(this IStyle style) => style is not null && (
            style.HasLeftBorder() ||
            style.HasTopBorder() ||
            style.HasRightBorder() ||
            style.HasBottomBorder());

        /// <summary>
        /// A side is visible only when all four conditions hold: its effective style is set, the
        /// style is not exactly the text of BorderStyles.None (case-sensitive), its color is set,
        /// and its width is neither zero nor empty. The other three side checks follow the same
        /// rule.
        /// </summary>
        public static bool HasLeftBorder(this IStyle style)
        {
            var leftBorderStyle = style.GetLeftBorderStyle();
            return string.IsNullOrEmpty(leftBorderStyle) == false
                && leftBorderStyle.Equals(BorderStyles.None.ToString()) == false
                && string.IsNullOrEmpty(style.GetLeftBorderColor()) == false
                && style.GetLeftBorderWidth().IsZeroOrEmpty() == false;
        }

        public static bool HasTopBorder(this IStyle style)
        {
            var topBorderStyle = style.GetTopBorderStyle();
            return string.IsNullOrEmpty(topBorderStyle) == false
                && topBorderStyle.Equals(BorderStyles.None.ToString()) == false
                && string.IsNullOrEmpty(style.GetTopBorderColor()) == false
                && style.GetTopBorderWidth().IsZeroOrEmpty() == false;
        }

        public static bool HasRightBorder(this IStyle style)
        {
            var rightBorderStyle = style.GetRightBorderStyle();
            return string.IsNullOrEmpty(rightBorderStyle) == false
                && rightBorderStyle.Equals(BorderStyles.None.ToString()) == false
                && string.IsNullOrEmpty(style.GetRightBorderColor()) == false
                && style.GetRightBorderWidth().IsZeroOrEmpty() == false;
        }

        public static bool HasBottomBorder(this IStyle style)
        {
            var bottomBorderStyle = style.GetBottomBorderStyle();
            return string.IsNullOrEmpty(bottomBorderStyle) == false
                && bottomBorderStyle.Equals(BorderStyles.None.ToString()) == false
                && string.IsNullOrEmpty(style.GetBottomBorderColor()) == false
                && style.GetBottomBorderWidth().IsZeroOrEmpty() == false;
        }

        /// <summary>
        /// The side's own value wins unless it is null or empty. In that case the style's default
        /// is used, and the other seven getters work the same way.
        /// </summary>
        public static string GetLeftBorderStyle(this IStyle style) =>
            string.IsNullOrEmpty(style.LeftBorderStyle) ? style.DefaultBorderStyle : style.LeftBorderStyle;

        public static string GetTopBorderStyle(this IStyle style) =>
            string.IsNullOrEmpty(style.TopBorderStyle) ? style.DefaultBorderStyle : style.TopBorderStyle;

        public static string GetRightBorderStyle(this IStyle style) =>
            string.IsNullOrEmpty(style.RightBorderStyle) ? style.DefaultBorderStyle : style.RightBorderStyle;

        public static string GetBottomBorderStyle(this IStyle style) =>
            string.IsNullOrEmpty(style.BottomBorderStyle) ? style.DefaultBorderStyle : style.BottomBorderStyle;

        public static string GetLeftBorderColor(this IStyle style) =>
            string.IsNullOrEmpty(style.LeftBorderColor) ? style.DefaultBorderColor : style.LeftBorderColor;

        public static string GetTopBorderColor(this IStyle style) =>
            string.IsNullOrEmpty(style.TopBorderColor) ? style.DefaultBorderColor : style.TopBorderColor;

        public static string GetRightBorderColor(this IStyle style) =>
            string.IsNullOrEmpty(style.RightBorderColor) ? style.DefaultBorderColor : style.RightBorderColor;

        public static string GetBottomBorderColor(this IStyle style) =>
            string.IsNullOrEmpty(style.BottomBorderColor) ? style.DefaultBorderColor : style.BottomBorderColor;

        /// <summary>
        /// A side width of zero is treated like an empty one. For example, left 0 with a default of
        /// 1pt gives 1pt. A null style gives Length.Zero here and in GetRightBorderWidth.
        /// </summary>
        public static Length GetLeftBorderWidth(this IStyle style) => style is null ? Length.Zero : (style.LeftBorderWidth.IsZeroOrEmpty() ? style.DefaultBorderWidth : style.LeftBorderWidth);

        public static Length GetTopBorderWidth(this IStyle style) => style.TopBorderWidth.IsZeroOrEmpty() ? style.DefaultBorderWidth : style.TopBorderWidth;

        public static Length GetRightBorderWidth(this IStyle style) => style is null ? Length.Zero : (style.RightBorderWidth.IsZeroOrEmpty() ? style.DefaultBorderWidth : style.RightBorderWidth);

        public static Length GetBottomBorderWidth(this IStyle style) => style.BottomBorderWidth.IsZeroOrEmpty() ? style.DefaultBorderWidth : style.BottomBorderWidth;

        /// <summary>
        /// Gives the left width only when the left border is visible. With a style of None and a
        /// width of 2pt, the result is zero.
        /// </summary>
        public static Length GetActualLeftBorderWidth(this IStyle style) => style switch // Могло быть style == null 
        {
            null => Length.Zero,
            _ => style.HasLeftBorder() ? style.GetLeftBorderWidth() : Length.Zero,
        };

        public static Length GetActualRightBorderWidth(this IStyle style) => style switch // Могло быть style == null
        {
            null => Length.Zero,
            _ => style.HasRightBorder() ? style.GetRightBorderWidth() : Length.Zero,
        };

        /// <summary>
        /// Adds the visible left and right border widths. For example, a visible 1pt left border
        /// and a right border styled None at 2pt give 1pt.
        /// </summary>
        public static Length GetActualSideBorderWidth(this IStyle style) => style switch // Могло быть style == null
        {
            null => Length.Zero,
            _ => style.GetActualLeftBorderWidth() + style.GetActualRightBorderWidth(),
        };

        /// <summary>
        /// Open XML font sizes are written in half-points. A 10.5pt font becomes "21", and the int
        /// cast truncates, so 10.3pt becomes "20". The invariant culture keeps the output free of
        /// locale formatting.
        /// </summary>
        public static string GetOoxmlFontSize(this IStyle style) => ((int)(style.FontSize.ToPoints() * 2f)).ToString(CultureInfo.InvariantCulture);
    }
}
