/*
 * Builds a GDI+ StringFormat for drawing a report text box from its style settings. The public
 * CreateStringFormat first sets layout flags from IsVertical and IsRTL. Only when the bounding
 * height is positive does it also apply trimming, the alignments from LineAlignment and
 * HorizontalAlignment, and digit substitution from GetDigitSubstituion, which uses
 * CultureForNumbers to pick a culture.
 */
using System;
using System.Drawing;

using Components = GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Text
{
    internal static class StyleStringFormat
    {
        /// <summary>
        /// When boundHeight is zero or negative, the result keeps the trimming, alignment and digit
        /// substitution copied from GenericTypographic, and gets only the direction and LineLimit
        /// flags.
        /// </summary>
        public static StringFormat CreateStringFormat(this Components.IStyle style, float boundHeight, Components.IReport report)
        {
            var stringFormat = CreateStringFormat(style.IsVertical(), style.IsRTL());
            // It is expected to draw Vertically aligned text on non zero height rectangle, so as workaround set default alignment properties. 
            if (boundHeight > 0)
            {
                stringFormat.Trimming = StringTrimming.Word;
                stringFormat.LineAlignment = style.LineAlignment();
                stringFormat.Alignment = style.HorizontalAlignment();
                // This is skipped when NumeralVariant is 1 or less, so the format keeps its
                // inherited substitution.
                if (GetDigitSubstituion(style, report, out int lang, out StringDigitSubstitute substitute))
                    stringFormat.SetDigitSubstitution(lang, substitute);
            }
            return stringFormat;
        }

        private static StringFormat CreateStringFormat(bool vertical, bool rtl)
        {
            // The constructor copies GenericTypographic, so changing flags here leaves the shared
            // static instance alone.
            var stringFormat = new StringFormat(StringFormat.GenericTypographic);
            StringFormatFlags flags = StringFormatFlags.LineLimit;
            if (vertical)
                flags |= StringFormatFlags.DirectionVertical;
            if (rtl)
                flags |= StringFormatFlags.DirectionRightToLeft;
            // The flags are ORed in, so the typographic flags already set on the copy stay in
            // place.
            stringFormat.FormatFlags |= flags;
            return stringFormat;
        }

        /// <summary>
        /// Any writing mode other than "lr-tb", including null or empty, counts as vertical; for
        /// example "tb-rl" gives true.
        /// </summary>
        public static bool IsVertical(this Components.IStyle style) => !string.Equals(style.WritingMode, "lr-tb", StringComparison.OrdinalIgnoreCase);
        public static bool IsRTL(this Components.IStyle style)
        {
            // Only horizontal "lr-tb" text looks at Direction, and a null or empty Direction does
            // not equal "LTR", so it yields right-to-left.
            if (string.Equals(style.WritingMode, "lr-tb", StringComparison.OrdinalIgnoreCase))
                return !string.Equals(style.Direction, "LTR", StringComparison.OrdinalIgnoreCase);
            // Every non-"lr-tb" mode is treated as right-to-left, so vertical text gets both
            // DirectionVertical and DirectionRightToLeft.
            return true;
        }

        public static StringAlignment HorizontalAlignment(this Components.IStyle style)
        {
            string textAlign = style.TextAlign;
            if (string.IsNullOrEmpty(textAlign) || string.Equals(textAlign, "General", StringComparison.OrdinalIgnoreCase))
                return StringAlignment.Near;
            if (string.Equals(textAlign, "Left", StringComparison.OrdinalIgnoreCase))
                return StringAlignment.Near;
            if (string.Equals(textAlign, "Center", StringComparison.OrdinalIgnoreCase))
                return StringAlignment.Center;
            // "Right" and any value not matched above, such as "Justify", map to Far.
            return StringAlignment.Far;
        }
        public static StringAlignment LineAlignment(this Components.IStyle style)
        {
            string alignment = style.VerticalAlign;
            if (string.IsNullOrEmpty(alignment))
                return StringAlignment.Near;
            if (string.Equals(alignment, "Top", StringComparison.OrdinalIgnoreCase))
                return StringAlignment.Near;
            if (string.Equals(alignment, "Middle", StringComparison.OrdinalIgnoreCase))
                return StringAlignment.Center;
            // "Bottom" and any other unmatched value map to Far.
            return StringAlignment.Far;
        }

        private static readonly System.Globalization.CultureInfo EnUS = new System.Globalization.CultureInfo("en-US", false);
        /// <summary>
        /// Results by NumeralVariant: 1 or less, including negatives, gives false with lang 0 and
        /// None; 2 gives National with the en-US LCID; 3 or more gives Traditional with the LCID
        /// from CultureForNumbers.
        /// </summary>
        public static bool GetDigitSubstituion(this Components.IStyle style, Components.IReport report, out int lang, out StringDigitSubstitute substitute)
        {
            lang = 0;
            substitute = StringDigitSubstitute.None;
            int numeralVariant = style.NumeralVariant;
            if (numeralVariant <= 1)
            {
                // A default number substitution method is chosen based on the language.
                return false;
            }
            if (numeralVariant == 2)
            {
                // Specifies that the substitution digits are based on the number substitute associated with the default user interface (UI) language.
                substitute = StringDigitSubstitute.National;
                lang = EnUS.LCID;
                return true;
            }
            // Specifies that the digits are based on the language of the display text.
            var culture = CultureForNumbers(style, report);
            substitute = StringDigitSubstitute.Traditional;
            lang = culture.LCID;
            return true;
        }

        private static System.Globalization.CultureInfo CultureForNumbers(Components.IStyle style, Components.IReport report)
        {
            System.Globalization.CultureInfo culture = null;
            // NumeralLanguage takes precedence, and Language is read only when NumeralLanguage is
            // empty. If NumeralLanguage is set but CultureFromLanguage returns null, Language is
            // not tried.
            string numLang = style.NumeralLanguage;
            if (!string.IsNullOrEmpty(numLang))
                culture = TextLayoutService.CultureFromLanguage(numLang);
            else
            {
                string lang = style.Language;
                if (!string.IsNullOrEmpty(lang))
                    culture = TextLayoutService.CultureFromLanguage(lang);
            }
            if (null != culture)
                return culture;


            // The lookup falls back to the report's culture, or to the invariant culture when no
            // report is given.
            if (report == null)
                return System.Globalization.CultureInfo.InvariantCulture;
            return report.Culture;
        }
    }
}
