/*
 * Formats values and answers text layout questions under one culture chosen from a culture or
 * language name, falling back to the current culture. Each instance holds a fixed culture;
 * GetTextLayoutService returns this instance when a requested language resolves to the same
 * culture and builds a new one otherwise, so per-item languages switch services instead of
 * changing one. Formatting picks the style language's culture or a copy of the instance culture,
 * makes it specific, applies the style's calendar and passes the value to ValueFormatter.
 * Alignment and right-to-left queries forward to style extension methods, and digit substitution
 * is decided from the style's numeral variant.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Text
{
    /// <summary>
    /// Provides basic text layout and formatting services.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class TextLayoutService : ITextLayoutService, IFormattingService
    {
        /// <summary>
        /// Creates new instance of the <see cref="TextLayoutService"/> class using
        /// the specified culture.
        /// </summary>
        /// <param name="culture">
        /// The initial text culture used to layout text.
        /// If culture is not specified, the current culture is used.
        /// </param>
        public TextLayoutService(CultureInfo culture)
        {
            // A null culture takes the current culture as read at construction time.
            this.culture = culture ?? DefaultCulture;
        }

        /// <summary>
        /// Creates new instance of the <see cref="TextLayoutService"/> class using
        /// the specified language.
        /// </summary>
        /// <param name="language">
        /// The initial text language used to layout text.
        /// If specified language cannot be determined, the current culture is used.
        /// </param>
        public TextLayoutService(string language)
        {
            // CultureFromLanguage gives null for an empty or invalid name, which also falls back
            // to the current culture.
            this.culture = CultureFromLanguage(language) ?? DefaultCulture;
        }

        private readonly CultureInfo culture;

        /// <summary>
        /// Read on each access, so it follows the calling thread's current culture at that moment.
        /// </summary>
        private static CultureInfo DefaultCulture => CultureInfo.CurrentCulture;

        CultureInfo ITextLayoutService.CurrentCulture => culture;

        ITextLayoutService ITextLayoutService.GetTextLayoutService(IReportItem reportItem)
        {
            if (reportItem == null)
                throw new ArgumentNullException(nameof(reportItem));
            // A null style or an empty language keeps this service.
            string language = reportItem.Style != null ? reportItem.Style.Language : null;
            if (!string.IsNullOrEmpty(language))
                return ((ITextLayoutService)this).GetTextLayoutService(language);
            return this;
        }

        ITextLayoutService ITextLayoutService.GetTextLayoutService(string language)
        {
            CultureInfo cultureInfo = TextLayoutService.CultureFromLanguage(language) ?? TextLayoutService.DefaultCulture;
            // A matching culture reuses this instance; "de" becomes de-DE through
            // CreateSpecificCulture, so a service already on de-DE is returned as is.
            if (this.culture != null && this.culture.Equals(cultureInfo))
                return this;
            return new TextLayoutService(language);
        }

        string IFormattingService.Format(object value, IStyle style)
        {
            return this.ApplyFormat(value, style, null);
        }

        string IFormattingService.Format(object value, string formatSpecifier)
        {
            return this.ApplyFormat(value, null, formatSpecifier);
        }

        System.Drawing.StringAlignment ITextLayoutService.GetVerticalAlignment(object value, IStyle style) => (System.Drawing.StringAlignment)style.GetVerticalAlignment(value);

        /// <summary>
        /// Horizontal alignment goes through AsStringAlignment because StringAlignmentEx has a
        /// Justify value; vertical alignment is cast directly.
        /// </summary>
        System.Drawing.StringAlignment ITextLayoutService.GetHorizontalAlignment(object value, IStyle style) => AsStringAlignment(style.GetHorizontalAlignment(value));

        System.Drawing.StringAlignment ITextLayoutService.GetVerticalAlignment(IStyle style) => (System.Drawing.StringAlignment)style.GetVerticalAlignment();

        System.Drawing.StringAlignment ITextLayoutService.GetHorizontalAlignment(IStyle style) => AsStringAlignment(style.GetHorizontalAlignment());

        /// <summary>
        /// Justify has no System.Drawing counterpart and becomes Near; other values are cast by
        /// their numeric value.
        /// </summary>
        private static System.Drawing.StringAlignment AsStringAlignment(StringAlignmentEx alignment) => alignment == StringAlignmentEx.Justify ? System.Drawing.StringAlignment.Near : (System.Drawing.StringAlignment)alignment;

        bool ITextLayoutService.IsRightToLeft(IStyle style) => style.IsRightToLeft();

        bool ITextLayoutService.GetDigitSubstitution(IStyle style, out int language, out StringDigitSubstituteEx substitute)
        {
            return TextLayoutService.GetDigitSubstitution(style, this.culture, out language, out substitute);
        }

        internal static bool GetDigitSubstitution(IStyle style, CultureInfo reportCulture, out int language, out StringDigitSubstituteEx substitute)
        {
            // Outputs are set before any return, so a false result leaves language 0 and
            // substitute None.
            language = 0;
            substitute = StringDigitSubstituteEx.None;
            if (style == null)
                throw new ArgumentNullException(nameof(style));
            int numeralVariant = style.NumeralVariant;
            // Variants 0 and 1 mean no substitution.
            if (numeralVariant <= 1)
                return false;
            CultureInfo ti;
            // Variant 2 uses national digits with the en-US LCID, 1033.
            if (numeralVariant == 2)
            {
                ti = new CultureInfo("en-US", false);
                substitute = StringDigitSubstituteEx.National;
            }
            else
            {
                // Culture order: numeral language, then style language, then report culture. An
                // invalid language name here gives null, which falls back to the report culture.
                if (!string.IsNullOrEmpty(style.NumeralLanguage))
                    ti = TextLayoutService.CultureFromLanguage(style.NumeralLanguage);
                else if (!string.IsNullOrEmpty(style.Language))
                    ti = TextLayoutService.CultureFromLanguage(style.Language);
                else
                    ti = reportCulture;
                // Every variant above 2 uses traditional digits with the chosen culture's LCID.
                substitute = StringDigitSubstituteEx.Traditional;
            }
            language = (ti ?? reportCulture).LCID;
            return true;
        }

        private string ApplyFormat(object value, IStyle style, string formatSpecifier)
        {
            // Null values format as an empty string, before any culture work.
            if (value == null)
                return string.Empty;
            string str;
            CultureInfo ci;
            if (style != null)
            {
                // An explicit format specifier overrides the style's Format.
                str = string.IsNullOrEmpty(formatSpecifier) ? style.Format : formatSpecifier;
                ci = TextLayoutService.CultureFromLanguage(style.Language);
            }
            else
            {
                str = formatSpecifier;
                ci = null;
            }
            if (ci == null)
                ci = this.culture.Clone() as CultureInfo;
            // A neutral culture becomes a specific one, such as fr to fr-FR, so formatting has
            // full number and date settings.
            if (ci.IsNeutralCulture)
                ci = CultureInfo.CreateSpecificCulture(ci.Name);
            if (style != null)
                ci = CultureInfoExt.SetCalendar(ci, style.Calendar);
            return ValueFormatter.ApplyFormat(value, str, ci);
        }

        internal static CultureInfo CultureFromLanguage(string languageName)
        {
            if (string.IsNullOrEmpty(languageName))
                return null;
            // The current culture's own name returns that object without constructing a new one.
            if (languageName == TextLayoutService.DefaultCulture.Name)
                return TextLayoutService.DefaultCulture;
            CultureInfo cultureInfo = null;
            try
            {
                // Unknown names make the constructor throw CultureNotFoundException, an
                // ArgumentException, which is traced and gives null.
                cultureInfo = new CultureInfo(languageName);
                if (cultureInfo.IsNeutralCulture)
                    cultureInfo = CultureInfo.CreateSpecificCulture(cultureInfo.Name);
            }
            catch (ArgumentException)
            {
                Trace.TraceError("Invalid language specified ({0}).", languageName);
            }
            return cultureInfo;
        }
    }
}
