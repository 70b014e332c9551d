namespace GrapeCity.Spreadsheet
{
    using System;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// The built-in number formats (ids 0-163, ECMA-376 Part 1, 18.8.30): the fixed ones, the
    /// culture-dependent ones (currency 5-8, accounting 41-44, dates 14 and 22) and the predefined
    /// formats of the number-format commands.
    /// </summary>
    internal static class BuiltInNumberFormats
    {
        /// <summary>The ids of the fixed built-in formats.</summary>
        internal enum BuiltInId
        {
            General = 0,
            Integer = 1,
            Decimal2 = 2,
            IntegerThousands = 3,
            Decimal2Thousands = 4,
            Percent = 9,
            Percent2 = 10,
            Scientific = 11,
            Fraction1 = 12,
            Fraction2 = 13,
            ShortDate = 14,
            DayMonthYear = 15,
            DayMonth = 16,
            MonthYear = 17,
            Time12 = 18,
            Time12Seconds = 19,
            Time24 = 20,
            Time24Seconds = 21,
            DateTime = 22,
            MinutesSeconds = 45,
            ElapsedHours = 46,
            MinutesSecondsTenths = 47,
            Engineering = 48,
            Text = 49,
        }

        /// <summary>The built-in formats as en-US shows them; ids without a code are reserved.</summary>
        internal static readonly NumberFormat[] _builtInNumberFormats = CreateDefaultFormats();

        private static NumberFormat[] CreateDefaultFormats()
        {
            string[] codes = new string[NumberFormatStorage.START_CUSTOM_FORMAT_ID];
            codes[0] = "General";
            codes[1] = "0";
            codes[2] = "0.00";
            codes[3] = "#,##0";
            codes[4] = "#,##0.00";
            codes[5] = "\"$\"#,##0_);\\(\"$\"#,##0\\)";
            codes[6] = "\"$\"#,##0_);[Red]\\(\"$\"#,##0\\)";
            codes[7] = "\"$\"#,##0.00_);\\(\"$\"#,##0.00\\)";
            codes[8] = "\"$\"#,##0.00_);[Red]\\(\"$\"#,##0.00\\)";
            codes[9] = "0%";
            codes[10] = "0.00%";
            codes[11] = "0.00E+00";
            codes[12] = "# ?/?";
            codes[13] = "# ??/??";
            codes[14] = "m/d/yyyy";
            codes[15] = "d-mmm-yy";
            codes[16] = "d-mmm";
            codes[17] = "mmm-yy";
            codes[18] = "h:mm AM/PM";
            codes[19] = "h:mm:ss AM/PM";
            codes[20] = "h:mm";
            codes[21] = "h:mm:ss";
            codes[22] = "m/d/yyyy h:mm";
            codes[37] = "#,##0_);\\(#,##0\\)";
            codes[38] = "#,##0_);[Red]\\(#,##0\\)";
            codes[39] = "#,##0.00_);\\(#,##0.00\\)";
            codes[40] = "#,##0.00_);[Red]\\(#,##0.00\\)";
            codes[41] = "_(* #,##0_);_(* \\(#,##0\\);_(* \"-\"_);_(@_)";
            codes[42] = "_(\"$\"* #,##0_);_(\"$\"* \\(#,##0\\);_(\"$\"* \"-\"_);_(@_)";
            codes[43] = "_(* #,##0.00_);_(* \\(#,##0.00\\);_(* \"-\"??_);_(@_)";
            codes[44] = "_(\"$\"* #,##0.00_);_(\"$\"* \\(#,##0.00\\);_(\"$\"* \"-\"??_);_(@_)";
            codes[45] = "mm:ss";
            codes[46] = "[h]:mm:ss";
            codes[47] = "mm:ss.0";
            codes[48] = "##0.0E+0";
            codes[49] = "@";
            NumberFormat[] formats = new NumberFormat[codes.Length];
            for (int i = 0; i < codes.Length; i++)
                formats[i] = new NumberFormat(i, codes[i]);
            return formats;
        }

        /// <summary>
        /// Gets whether a workbook may store its own code under a built-in id: the ids whose code
        /// follows the culture (currency, accounting, the short date and date-time) and the
        /// reserved ones.
        /// </summary>
        internal static bool IsCustomizableBuiltInFormat(int id)
        {
            if (id < 0 || id >= NumberFormatStorage.START_CUSTOM_FORMAT_ID)
                return false;
            if ((id >= 5 && id <= 8) || id == 14 || id == 22 || (id >= 41 && id <= 44))
                return true;
            return _builtInNumberFormats[id]._formatString == null;
        }

        internal static ref NumberFormat GetBuiltInNumberFormatRef(int id)
        {
            if (id < 0 || id >= _builtInNumberFormats.Length)
                return ref _builtInNumberFormats[0];
            return ref _builtInNumberFormats[id];
        }

        /// <summary>
        /// Gets a built-in format; with a culture other than en-US the culture-dependent ones take
        /// its currency symbol and date pattern. An id out of range gives General.
        /// </summary>
        internal static NumberFormat GetBuiltInNumberFormat(int id, CultureInfo culture = null)
        {
            NumberFormat format = GetBuiltInNumberFormatRef(id);
            if (culture == null || culture.Name == "en-US" || format._formatString == null || !IsCustomizableBuiltInFormat(id))
                return format;
            switch (id)
            {
                case 5: return new NumberFormat(id, CurrencyCode(culture, 0, false));
                case 6: return new NumberFormat(id, CurrencyCode(culture, 0, true));
                case 7: return new NumberFormat(id, CurrencyCode(culture, 2, false));
                case 8: return new NumberFormat(id, CurrencyCode(culture, 2, true));
                case 14: return new NumberFormat(id, ToFormatCode(culture.DateTimeFormat.ShortDatePattern));
                case 22: return new NumberFormat(id, ToFormatCode(culture.DateTimeFormat.ShortDatePattern) + " h:mm");
                case 42: return new NumberFormat(id, AccountingCode(culture, 0));
                case 44: return new NumberFormat(id, AccountingCode(culture, 2));
                default: return format;
            }
        }

        /// <summary>Gets the built-in id of a code (ordinal match with the en-US codes), or -1.</summary>
        internal static int GetBuiltInId(string formatCode)
        {
            if (string.IsNullOrEmpty(formatCode))
                return -1;
            NumberFormat[] formats = _builtInNumberFormats;
            for (int i = 0; i < formats.Length; i++)
            {
                if (string.Equals(formats[i]._formatString, formatCode, StringComparison.Ordinal))
                    return i;
            }
            return -1;
        }

        internal static IFormatter GetBuiltInFormatter(Workbook workbook, int id, CultureInfo culture)
        {
            if (workbook == null)
                return GetBuiltInNumberFormat(id, culture).GetFormatterInternal(null, culture, null, NumberFormatConvertMode.None);
            if (culture == null)
                culture = workbook._workbookSet.Culture;
            return GetBuiltInNumberFormat(id, culture).GetFormatterInternal(workbook._styles._workbookStyleStorage._numberFormats, culture, workbook._workbookSet.LanguagePackage, NumberFormatConvertMode.None);
        }

        /// <summary>
        /// Gets the format a number-format command applies for a category, with decimals places
        /// where the category has any. It carries the built-in id when its code is a built-in one.
        /// </summary>
        internal static NumberFormat GetPredefinedNumberFormat(PredefinedNumberFormats kind, CultureInfo culture, int decimals)
        {
            if (culture == null)
                culture = CultureInfo.CurrentCulture;
            string code;
            switch (kind)
            {
                case PredefinedNumberFormats.Number: code = "0" + Decimals(decimals); break;
                case PredefinedNumberFormats.Currency: code = CurrencyCode(culture, decimals, false); break;
                case PredefinedNumberFormats.Accounting: code = AccountingCode(culture, decimals); break;
                case PredefinedNumberFormats.ShortDate: return GetBuiltInNumberFormat(14, culture);
                case PredefinedNumberFormats.LongDate: code = ToFormatCode(culture.DateTimeFormat.LongDatePattern); break;
                case PredefinedNumberFormats.Time: code = ToFormatCode(culture.DateTimeFormat.LongTimePattern); break;
                case PredefinedNumberFormats.Percentage: code = "0" + Decimals(decimals) + "%"; break;
                case PredefinedNumberFormats.Fraction: return _builtInNumberFormats[12];
                case PredefinedNumberFormats.Scientific: code = "0" + Decimals(decimals) + "E+00"; break;
                case PredefinedNumberFormats.Text: return _builtInNumberFormats[49];
                default: return _builtInNumberFormats[0];
            }
            int id = GetBuiltInId(code);
            return id >= 0 ? new NumberFormat(id, code) : new NumberFormat(code);
        }

        private static string Decimals(int decimals)
        {
            return decimals > 0 ? "." + new string('0', decimals) : string.Empty;
        }

        private static string QuotedCurrencySymbol(CultureInfo culture)
        {
            return "\"" + culture.NumberFormat.CurrencySymbol.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>The culture's currency: symbol before or after the number as it places it.</summary>
        private static string CurrencyCode(CultureInfo culture, int decimals, bool redNegative)
        {
            string symbol = QuotedCurrencySymbol(culture);
            string number = "#,##0" + Decimals(decimals);
            bool before = culture.NumberFormat.CurrencyPositivePattern % 2 == 0;
            string positive = before ? symbol + number : number + symbol;
            return positive + "_);" + (redNegative ? "[Red]" : string.Empty) + "\\(" + positive + "\\)";
        }

        private static string AccountingCode(CultureInfo culture, int decimals)
        {
            string symbol = QuotedCurrencySymbol(culture);
            string number = "#,##0" + Decimals(decimals);
            string dash = decimals > 0 ? "\"-\"??" : "\"-\"";
            return "_(" + symbol + "* " + number + "_);_(" + symbol + "* \\(" + number + "\\);_(" + symbol + "* " + dash + "_);_(@_)";
        }

        /// <summary>
        /// Turns a .NET date/time pattern into a format code: months M become m (a .NET pattern
        /// writes minutes as m, which a format code reads as minutes after h), the AM/PM marker tt
        /// becomes AM/PM, quoted text stays quoted.
        /// </summary>
        private static string ToFormatCode(string pattern)
        {
            StringBuilder code = new StringBuilder(pattern.Length + 4);
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (c == 'M')
                    code.Append('m');
                else if (c == 't')
                {
                    while (i + 1 < pattern.Length && pattern[i + 1] == 't')
                        i++;
                    code.Append("AM/PM");
                }
                else if (c == '\'')
                {
                    code.Append('"');
                    for (i++; i < pattern.Length && pattern[i] != '\''; i++)
                        code.Append(pattern[i]);
                    code.Append('"');
                }
                else
                    code.Append(c);
            }
            return code.ToString();
        }
    }
}
