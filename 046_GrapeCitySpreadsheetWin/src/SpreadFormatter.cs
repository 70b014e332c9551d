/*
 * Provides an abstract Formatter base for the Win spreadsheet layer. It builds on the core
 * formatter with the given culture and no language package, and starts out holding the pattern
 * "#". It reports itself as never General, and every other formatting and query member passes its
 * call to the base Formatter unchanged.
 */
using System;

using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Win
{
    internal abstract class SpreadFormatter : Formatter
    {
        /// <summary>
        /// Parsing "#" with NumberFormatConvertMode.None gives each instance a usable pattern as
        /// soon as it is built. The cast on null picks the base constructor overload that takes a
        /// LanguagePackage.
        /// </summary>
        public SpreadFormatter(System.Globalization.CultureInfo culture) : base(culture, (LanguagePackage)null)
        {
            Parse("#", NumberFormatConvertMode.None);
        }

        /// <summary>
        /// Always returns false, whatever pattern the instance holds.
        /// </summary>
        public override bool IsGeneral()
        {
            return false;
        }

        /// <summary>
        /// This override and each one after it pass their arguments, including the default
        /// FormatOptions, straight to the matching base Formatter member and return its result
        /// unchanged.
        /// </summary>
        public override FormatResult Format(bool value, FormatOptions options = default(FormatOptions))
        {
            return base.Format(value, options);
        }

        public override FormatResult Format(object obj, FormatOptions options = default(FormatOptions))
        {
            return base.Format(obj, options);
        }


        public override bool ContainsDateFormat()
        {
            return base.ContainsDateFormat();
        }

        public override bool ContainsDateTimeFormat()
        {
            return base.ContainsDateTimeFormat();
        }

        public override FormatResult Format(double number, FormatOptions options = default(FormatOptions))
        {
            return base.Format(number, options);
        }

        public override FormatResult Format(DateTime date, FormatOptions options = default(FormatOptions))
        {
            return base.Format(date, options);
        }

        public override FormatResult Format(string text, FormatOptions options = default(FormatOptions))
        {
            return base.Format(text, options);
        }

        public override FormatResult Format(TimeSpan value, FormatOptions options = default(FormatOptions))
        {
            return base.Format(value, options);
        }

        public override bool IsFormattedAsNumeric(double number)
        {
            return base.IsFormattedAsNumeric(number);
        }

        public override bool IsFormattedColorForNegativeValues()
        {
            return base.IsFormattedColorForNegativeValues();
        }

        public override bool IsFormattedWithParenthesesForPositiveValues()
        {
            return base.IsFormattedWithParenthesesForPositiveValues();
        }

        public override bool IsDateGeneral()
        {
            return base.IsDateGeneral();
        }
    }
}
