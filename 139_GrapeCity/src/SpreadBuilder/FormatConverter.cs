/*
 * Converts a .NET value, its .NET format string and its culture ids into an Excel number format
 * code and the value Excel should store in the cell. GetExcelFormatAndValue first rewrites named
 * formats through ConvertNamedFormat and FormatNamed. It then looks up or builds the Excel code
 * through ConvertExcelFormat, which splits into a number path (MapNumberFormat,
 * ConvertNumberFormatPattern) and a date path (ConvertDateTimeExcelFormat,
 * ConvertDateTimeFormatPattern); both paths share ConvertCommonPattern for literals and escapes.
 * Results are cached per FormatDefinition in a process-wide concurrent dictionary, and number
 * templates are cached per culture name. Whenever a step cannot produce a format, the text code
 * "@" is used and the already rendered output text is stored instead of the raw value.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace GrapeCity.SpreadBuilder
{
    public static class FormatConverter
    {
        /// <summary>
        /// The Excel text format code. Every fallback in this class ends here, and
        /// GetExcelFormatAndValue pairs it with the rendered output text rather than the raw value.
        /// </summary>
        public const string EXCEL_TEXT_FORMAT = "@";

        /// <summary>
        /// LCID of the invariant culture, read once. ConvertDateTimeExcelFormat uses it to build
        /// the locale prefix for standard date formats it treats as culture-neutral.
        /// </summary>
        private static readonly int INVARIANT_CULTURE_LCID;

        static FormatConverter()
        {
            INVARIANT_CULTURE_LCID = CultureInfo.InvariantCulture.LCID;
        }

        /// <summary>
        /// Produces the Excel format code and the cell value for one formatted value. outputText is
        /// the already rendered string and becomes the cell value whenever the result is the text
        /// format. ConvertNamedFormat may overwrite cultureId before the cache key is built, so the
        /// key records the culture that actually drives the conversion.
        /// </summary>
        public static void GetExcelFormatAndValue(string outputFormat, int cultureId, int currencyCultureId,
            object value, string outputText, out string excelFormat, out object excelValue)
        {
            // A null value has no type to convert, so the cell is written as text.
            if (value == null)
            {
                excelFormat = EXCEL_TEXT_FORMAT;
                excelValue = outputText;
                return;
            }

            object convertedValue;
            string convertedOutputFormat;
            // Named formats such as "currency" or "shortdate" are rewritten to an explicit pattern
            // and a coerced value. When the name is not recognised, the original format and value
            // are used unchanged.
            bool convertedNamedFormat = ConvertNamedFormat(
                value, outputFormat, ref cultureId, out convertedOutputFormat, out convertedValue);
            if (!convertedNamedFormat)
            {
                convertedOutputFormat = outputFormat;
                convertedValue = value;
            }

            // The named-format step can leave the value null. Without a value there is no runtime
            // type for the cache key, so text is used.
            if (convertedValue == null)
            {
                excelFormat = EXCEL_TEXT_FORMAT;
                excelValue = outputText;
                return;
            }

            // The key combines the format, the runtime value type and both culture ids, because
            // each one changes the result. The same format string on an Int32 goes through the
            // number path, while on a DateTime it goes through the date path.
            FormatDefinition formatDef = new FormatDefinition(
                convertedOutputFormat, convertedValue.GetType(), cultureId, currencyCultureId);
            // Failures are cached as well as successes: a failed conversion stores "@", so the
            // same definition is not converted again. When two callers race, TryAdd keeps
            // whichever entry was stored first.
            if (!ConvertedFormats.TryGetValue(formatDef, out excelFormat))
            {
                if (!ConvertExcelFormat(formatDef, out excelFormat))
                {
                    excelFormat = EXCEL_TEXT_FORMAT;
                }
                ConvertedFormats.TryAdd(formatDef, excelFormat);
            }

            // A converter can return an empty code. Excel needs a non-empty one, so empty is
            // treated as text.
            if (string.IsNullOrEmpty(excelFormat))
            {
                excelFormat = EXCEL_TEXT_FORMAT;
            }

            // Text-format cells get the rendered string, so their display matches the report
            // output exactly.
            if (excelFormat == EXCEL_TEXT_FORMAT)
            {
                excelValue = outputText;
                return;
            }

            // A numeric format needs a numeric cell value. GetExcelValue returns null when Excel
            // could not hold the value faithfully, and the cell then falls back to text with the
            // rendered string.
            excelValue = GetExcelValue(convertedValue);
            if (excelValue == null)
            {
                excelValue = outputText;
                excelFormat = EXCEL_TEXT_FORMAT;
            }
        }

        private static object GetExcelValue(object objValue)
        {
            object value;
            switch (Convert.GetTypeCode(objValue))
            {
                case TypeCode.Int64:
                    // Excel and .Net support numbers between 1.5e-308 and 1.7e+308 
                    // Excel displays any number with more than 15 digits as 0
                    long longValue = (long)objValue;
                    // At most 15 digits are kept. 999999999999999 passes, while 1000000000000000
                    // yields null, so the caller writes the text instead.
                    value = (longValue <= 999999999999999L && longValue >= -999999999999999L)
                        ? longValue
                        : (double?)null;
                    break;
                case TypeCode.UInt64:
                    ulong ulongValue = (ulong)objValue;
                    // Unsigned values only need the upper bound. The result is widened to double,
                    // as in the signed case.
                    value = (ulongValue <= 999999999999999L) ? ulongValue : (double?)null;
                    break;
                case TypeCode.Decimal:
                    // The sign is stripped so that only digits and the decimal point are left for
                    // counting the integer digits.
                    string strValue = Convert.ToString(objValue, CultureInfo.InvariantCulture)
                        .TrimStart('+', '-');
                    int pointPos = strValue.IndexOf('.');
                    // The result is null when the integer part has more than 15 digits. With no
                    // point, the whole length is counted; otherwise the point's index equals the
                    // digit count. For 1234567890123456.5 the point is at index 16, so the value
                    // is rejected. For 123.45 the point is at index 3, so the decimal is converted
                    // to double.
                    value = (((pointPos < 0 && strValue.Length > 15) || pointPos > 15)) ? null : (double?)(decimal)objValue;
                    break;
                case TypeCode.DateTime:
                    DateTime dt = (DateTime)objValue;
                    // Dates earlier than DATE_FIRST_VALID return null, so the caller writes them
                    // as text.
                    if (DATE_FIRST_VALID > dt)
                    {
                        value = null;
                        break;
                    }
                    // round to whole second down
                    dt = dt.AddMilliseconds(-dt.Millisecond);
                    // With the milliseconds removed, the date becomes an OLE Automation serial
                    // number: whole days plus a fraction of a day, the form Excel stores for
                    // dates.
                    value = (double?)dt.ToOADate();
                    break;
                default:
                    // Reached by the smaller integer types, Single and Double, which widen
                    // directly to double.
                    value = Convert.ToDouble(objValue);
                    break;
            }

            return value;
        }

        #region Value converter

        /// <summary>
        /// Recognises the named formats by case-insensitive name and hands numeric or date names to
        /// the matching helper. For every recognised name, cultureId is overwritten with the thread
        /// culture's LCID (1033 when no culture is set) and true is returned, even if the helper
        /// could not convert. In that case convertedFormat and convertedValue stay as the helper
        /// left them.
        /// </summary>
        internal static bool ConvertNamedFormat(object value, string format, ref int cultureId, out string convertedFormat, out object convertedValue)
        {
            convertedFormat = String.Empty;
            convertedValue = value;

            // Resolved from the caller's id. 0 gives the invariant culture, and an unknown id
            // gives null, which FormatNamed replaces with the thread culture.
            CultureInfo cultureInfo = GetCultureInfo(cultureId);

            int currentCultureId = Thread.CurrentThread.CurrentCulture?.LCID ?? 1033;

            // Lower-casing with the invariant culture keeps name matching independent of the
            // thread culture's casing rules.
            switch (format.ToLower(CultureInfo.InvariantCulture))
            {
                case "standard":
                case "fixed":
                case "scientific":
                    ConvertNamedFormatForDoubleValue(value, format, cultureInfo, ref convertedFormat, ref convertedValue);
                    cultureId = currentCultureId;
                    return true;
                case "currency":
                case "isocurrency":
                case "euro":
                case "accounting":
                    ConvertNamedFormatForDoubleValue(value, format, cultureInfo, ref convertedFormat, ref convertedValue);
                    cultureId = currentCultureId;
                    return true;
                case "longdate":
                case "shortdate":
                case "generaldate":
                    ConvertNamedFormatForDateTimeValue(value, format, cultureInfo, ref convertedFormat, ref convertedValue);
                    cultureId = currentCultureId;
                    return true;
                case "shorttime":
                case "longtime":
                case "shortdatetime":
                case "longdatetime":
                    ConvertNamedFormatForDateTimeValue(value, format, cultureInfo, ref convertedFormat, ref convertedValue);
                    cultureId = currentCultureId;
                    return true;
                // Boolean names keep the original value and the empty convertedFormat set at the
                // start; only the culture id changes.
                case "yes/no":
                case "true/false":
                case "on/off":
                    cultureId = currentCultureId;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// FormatNamed runs only for numeric type codes. Any other value type returns false without
        /// touching the outputs.
        /// </summary>
        private static bool ConvertNamedFormatForDoubleValue(object value, string format, CultureInfo culture,
            ref string convertedFormat, ref object convertedValue)
        {
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    // Coercing the value inside FormatNamed can throw, for example
                    // InvalidCastException for an unparsable string. The catch below turns that
                    // into a false result.
                    try
                    {
                        return FormatNamed(value, format, culture, ref convertedValue, ref convertedFormat);
                    }
                    // Named formats are optional so don't fail conversion if unsupported
                    catch (Exception)
                    { }
                    break;
            }
            return false;
        }

        /// <summary>
        /// The DateTime counterpart of the numeric helper. Only DateTime values reach FormatNamed,
        /// and exceptions are swallowed in the same way.
        /// </summary>
        private static bool ConvertNamedFormatForDateTimeValue(object value, string format, CultureInfo culture,
            ref string convertedFormat, ref object convertedValue)
        {
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.DateTime:
                    try
                    {
                        return FormatNamed(value, format, culture, ref convertedValue, ref convertedFormat);
                    }
                    catch (Exception)
                    { }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Maps a named style to an Excel pattern and a coerced value. It dispatches on the style's
        /// length, then on one distinguishing character, and finally confirms the whole name
        /// case-insensitively. Both outputs are reset to null first, so a false return leaves them
        /// null. Coercion goes through DoubleType, BooleanType or DateType, which throw for values
        /// they cannot convert.
        /// </summary>
        internal static bool FormatNamed(object Expression, string Style, CultureInfo culture, ref object convertedExpression, ref string convertedStyle)
        {
            // A null culture, which GetCultureInfo returns for an unknown id, falls back to the
            // thread culture for parsing strings.
            if (culture == null)
            {
                culture = Thread.CurrentThread.CurrentCulture;
            }
            convertedExpression = null;
            convertedStyle = null;
            // Switching on length avoids comparing against every name. "Fixed" has five
            // characters, so only its first letter and then the full name are checked.
            switch (Style.Length)
            {
                case 5:
                    {
                        char Chr = Style[0];
                        if ((((Chr == 'f') || (Chr == 'F')) && string.Equals(Style, "Fixed", StringComparison.InvariantCultureIgnoreCase)))
                        {
                            // The value keeps full precision and only the display is rounded:
                            // 3.14159 is stored as is and shows as 3.14 under "0.00".
                            double n = (DoubleType.FromObject(Expression, culture));
                            convertedExpression = n;
                            convertedStyle = "0.00";
                            return true;
                        }
                        break;
                    }
                case 6:
                    {
                        char Chr = Style[0];
                        if (Chr == 'y' || Chr == 'Y')
                        {
                            if (!Style.Equals("yes/no", StringComparison.InvariantCultureIgnoreCase))
                            {
                                break;
                            }
                            // Boolean styles store only the coerced bool; convertedStyle stays
                            // null.
                            bool b = BooleanType.FromObject(Expression);
                            convertedExpression = b;
                            return true;
                        }
                        if ((Chr == 'o' || Chr == 'O') && Style.Equals("on/off", StringComparison.InvariantCultureIgnoreCase))
                        {
                            bool b = BooleanType.FromObject(Expression);
                            convertedExpression = b;
                            return true;
                        }
                        break;
                    }
                case 7:
                    {
                        char Chr = Style[0];
                        if ((Chr == 'p' || Chr == 'P') && Style.Equals("percent", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The percent sign in an Excel code multiplies only for display. 0.125
                            // is stored as 0.125 and shows as 12.50%.
                            double n = DoubleType.FromObject(Expression, culture);
                            convertedExpression = n;
                            convertedStyle = "0.00%";
                            return true;
                        }
                        break;
                    }
                case 8:
                    {
                        char Chr = Style[0];
                        if (Chr == 's' || Chr == 'S')
                        {
                            if (!Style.Equals("scientific", StringComparison.InvariantCultureIgnoreCase))
                            {
                                break;
                            }
                            double n = DoubleType.FromObject(Expression, culture);
                            convertedExpression = n;
                            convertedStyle = "0.00E+00";
                            return true;
                        }
                        else if ((Chr == 'c' || Chr == 'C') && Style.Equals("currency", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // A fixed dollar layout with parentheses for negatives, so -5 displays
                            // as ($5.00).
                            double n = DoubleType.FromObject(Expression, culture);
                            convertedExpression = n;
                            convertedStyle = "$#,##0.00;($#,##0.00)";
                            return true;
                        }
                        break;
                    }
                case 9:
                    {
                        char Chr = Style[5];
                        if (Chr == 't' || Chr == 'T')
                        {
                            if (!Style.Equals("longdate", StringComparison.InvariantCultureIgnoreCase))
                            {
                                break;
                            }
                            DateTime dt = DateType.FromObject(Expression, culture);
                            convertedExpression = dt;
                            convertedStyle = "dddd, MMMM dd, yyyy";
                            return true;
                        }
                        else if ((Chr == 'd' || Chr == 'D') && Style.Equals("shortdate", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // "shortdate" has nine characters and is picked out by the 'd' at
                            // index 5.
                            DateTime dt = DateType.FromObject(Expression, culture);
                            convertedExpression = dt;
                            convertedStyle = "M/d/yyyy";
                            return true;
                        }
                        break;
                    }
                case 10:
                    // Ten-character names are told apart by the character at index 6; "true/false"
                    // has 'a' there.
                    switch (Style[6])
                    {
                        case 'A':
                        case 'a':
                            if (!Style.Equals("true/false", StringComparison.InvariantCultureIgnoreCase))
                            {
                                break;
                            }
                            // Like the other Boolean styles, only the coerced bool is set.
                            bool b = BooleanType.FromObject(Expression);
                            convertedExpression = b;
                            return true;
                        case 'T':
                        case 't':
                            if (!Style.Equals("shorttime", StringComparison.InvariantCultureIgnoreCase))
                            {
                                break;
                            }
                            DateTime dt = DateType.FromObject(Expression, culture);
                            convertedExpression = dt;
                            convertedStyle = "HH:mm";
                            return true;
                        case 'D':
                        case 'd':
                            if (!Style.Equals("generaldate", StringComparison.InvariantCultureIgnoreCase))
                            {
                                break;
                            }
                            DateTime dt2 = DateType.FromObject(Expression, culture);
                            convertedExpression = dt2;
                            convertedStyle = "M/d/yyyy H:mm:ss";
                            return true;
                        case 'I':
                        case 'i':
                            if (!Style.Equals("isocurrency", StringComparison.InvariantCultureIgnoreCase))
                            {
                                break;
                            }
                            double d = DoubleType.FromObject(Expression, culture);
                            convertedExpression = d;
                            // The "_ " in the normal pattern pads positive numbers by one space
                            // width so they line up with parenthesised negatives. NaN and infinity
                            // get the pattern without that padding.
                            if (double.IsNaN(d) || double.IsInfinity(d))
                            {
                                convertedStyle = "#,##0.00;(#,##0.00)";
                            }
                            else
                            {
                                convertedStyle = "#,##0.00_ ;(#,##0.00)";
                            }
                            return true;
                        default:
                            break;
                    }
                    break;
                case 11:
                    {
                        char Chr = Style[7];
                        if (Chr == 't' || Chr == 'T')
                        {
                            if (!Style.Equals("longdatetime", StringComparison.InvariantCultureIgnoreCase))
                            {
                                break;
                            }
                            DateTime dt = DateType.FromObject(Expression, culture);
                            convertedExpression = dt;
                            convertedStyle = "dddd, MMMM dd, yyyy";
                            return true;
                        }
                        else if ((Chr == 'd' || Chr == 'D') && Style.Equals("shortdatetime", StringComparison.InvariantCultureIgnoreCase))
                        {
                            DateTime dt = DateType.FromObject(Expression, culture);
                            convertedExpression = dt;
                            convertedStyle = "M/d/yyyy";
                            return true;
                        }
                        break;
                    }
                case 12:
                    {
                        char Chr = Style[0];
                        if ((Chr == 'g' || Chr == 'G') && Style.Equals("generaldate", StringComparison.InvariantCultureIgnoreCase))
                        {
                            DateTime dt = DateType.FromObject(Expression, culture);
                            convertedExpression = dt;
                            convertedStyle = "#,##0.00;(#,##0.00)";
                            return true;
                        }
                        break;
                    }
                case 14:
                    {
                        char Chr = Style[0];
                        if ((Chr == 'g' || Chr == 'G') && Style.Equals("euro", StringComparison.InvariantCultureIgnoreCase))
                        {
                            double n = DoubleType.FromObject(Expression, culture);
                            convertedExpression = n;
                            convertedStyle = "#,##0.00;(#,##0.00)";
                            return true;
                        }
                        break;
                    }
            }
            return false;
        }

        #endregion Value converter

        #region Format converter

        /// <summary>
        /// Per-culture maps from a standard .NET number letter to its Excel template. They are
        /// keyed by culture name and built on first use by MapNumberFormat.
        /// </summary>
        private static readonly ConcurrentDictionary<string, IDictionary<string, FormatMapEntry>> NumberFormatMaps =
            new ConcurrentDictionary<string, IDictionary<string, FormatMapEntry>>();

        /// <summary>
        /// Shared lock guarding the lazy creation of _convertedFormats and
        /// _specialCalendarCultures.
        /// </summary>
        private static object _lockObj = new object();

        private static ConcurrentDictionary<FormatDefinition, string> _convertedFormats;
        /// <summary>
        /// Created lazily with double-checked locking; the lock is taken only while the field is
        /// still null.
        /// </summary>
        private static ConcurrentDictionary<FormatDefinition, string> ConvertedFormats
        {
            get
            {
                var convertedFormats = _convertedFormats;
                if (convertedFormats == null)
                {
                    lock (_lockObj)
                    {
                        if (_convertedFormats == null)
                        {
                            _convertedFormats = new ConcurrentDictionary<FormatDefinition, string>();
                        }
                    }
                }
                return _convertedFormats;
            }
        }

        // map .Net DateTime 15 standard patterns (except "R"/"r", "t", 'y', "Y")
        // http://msdn.microsoft.com/en-us/library/az4se3k1.aspx#STP
        // if current culture is differ from standard pattern culture, try mapping patterns tokens
        // as Excel formats are not culture specific (except AM/PM string) 
        // http://office.microsoft.com/en-us/excel-help/number-format-codes-HP010342740.aspx#_Format_codes_for
        internal static bool ConvertExcelFormat(FormatDefinition formatDef, out string excelFormat)
        {
            switch (Type.GetTypeCode(formatDef.ValueType))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return ConvertNumberExcelFormat(formatDef, out excelFormat);
                case TypeCode.DateTime:
                    return ConvertDateTimeExcelFormat(formatDef, out excelFormat);
                default:
                    // Excel has no "special" culture support (except AM/PM string for DateTime)
                    excelFormat = formatDef.OutputFormat;
                    break;
            }
            return false;
        }

        #region Double, Decimal

        /// <summary>
        /// Builds the Excel code for numbers in two stages. A standard letter with an optional
        /// precision is first expanded by MapNumberFormat into a custom pattern. Then every pattern
        /// runs through ConvertNumberFormatPattern to escape literals and tag currency symbols. A
        /// nonzero currency culture id replaces the display culture in both stages.
        /// </summary>
        private static bool ConvertNumberExcelFormat(FormatDefinition formatDef, out string excelFormat)
        {
            excelFormat = formatDef.OutputFormat;
            int cultureId = formatDef.CurrencyCultureId == 0 ? formatDef.CultureId : formatDef.CurrencyCultureId;

            // map .Net standard format strings
            if (Regex.IsMatch(excelFormat, @"^[CcDdEeFfGgNnPpRrXx](([0-9][0-9]?)|(100))?$"))
            {
                CultureInfo numberCulture = GetCultureInfo(cultureId);
                // An id that names no valid culture cannot be mapped, so the value becomes text.
                if (numberCulture == null)
                {
                    return false;
                }
                string convertedExcelFormat = MapNumberFormat(
                    excelFormat, numberCulture);
                // There is no usable mapping: the mapper either produced text or returned its
                // input unchanged.
                if (convertedExcelFormat == EXCEL_TEXT_FORMAT || convertedExcelFormat == excelFormat)
                {
                    return false;
                }
                excelFormat = convertedExcelFormat;
            }

            // This stage runs for both expanded standard formats and custom patterns, using the
            // same culture id.
            if (!ConvertNumberFormatPattern(cultureId, ref excelFormat))
            {
                return false;
            }
            if (string.IsNullOrEmpty(excelFormat))
            {
                excelFormat = EXCEL_TEXT_FORMAT;
            }

            return true;
        }

        /// <summary>
        /// Expands a standard number format into an Excel pattern from the per-culture map. The
        /// letter is matched case-insensitively and must stand alone or be followed by a digit.
        /// Unmapped input is returned with minus signs escaped and escaped separators rewritten, so
        /// that the later symbol pass can process it.
        /// </summary>
        private static string MapNumberFormat(string dotNetNumberFormat, CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty(dotNetNumberFormat))
            {
                return null;
            }

            IDictionary<string, FormatMapEntry> formatMap;
            // The map is built outside any lock. If two threads build it at once, TryAdd keeps the
            // first copy, and the other copy serves only its own call.
            bool hasFormatMap = NumberFormatMaps.TryGetValue(cultureInfo.Name, out formatMap);
            if (!hasFormatMap)
            {
                formatMap = BuildNumberFormatMap(cultureInfo.NumberFormat);
                NumberFormatMaps.TryAdd(cultureInfo.Name, formatMap);
            }

            FormatMapEntry matchedEntry;
            if (formatMap.TryGetValue(
                dotNetNumberFormat[0].ToString().ToLower(),
                out matchedEntry) && (dotNetNumberFormat.Length == 1 || char.IsDigit(dotNetNumberFormat[1])))
            {
                // The precision comes from the digits after the letter. With none, TryParse fails
                // on the empty string and the entry's default applies. "N2" gives 2 and the digits
                // "00"; "D" gives the default 1 and the digits "0".
                int precision;
                if (!int.TryParse(dotNetNumberFormat.Substring(1), out precision))
                {
                    precision = matchedEntry.DefaultPrecision;
                }
                string digits = precision > 0 ? new string('0', precision) : string.Empty;
                // Integral entries never get a decimal point: "N2" yields ".00", while "D5" stays
                // "00000".
                if (!matchedEntry.IsIntegral && precision > 0)
                {
                    digits = ".".ToString(cultureInfo) + digits;
                }

                return string.Format(matchedEntry.Format, digits);
            }

            // return same pattern if not mapped as we are going to replace culture symbols on it later
            return dotNetNumberFormat
                .Replace("-", @"\-")
                .Replace(@"\.", ".")
                .Replace(@"\,", ".")
                .Replace(@"\;", ".");
        }

        /// <summary>
        /// Builds one entry per standard letter from the culture's NumberFormatInfo. The currency
        /// and number templates follow the culture's sign and symbol placement, while g, r and x
        /// map to Excel "General".
        /// </summary>
        private static IDictionary<string, FormatMapEntry> BuildNumberFormatMap(NumberFormatInfo numberFormatInfo)
        {
            var formatMap = new Dictionary<string, FormatMapEntry>();

            // Currency precision defaults to CurrencyDecimalDigits and is marked non-integral
            // explicitly, so a culture with zero currency digits still gets a point when a
            // precision is given.
            formatMap["c"] = new FormatMapEntry(
                GenerateCurrencyFormat(numberFormatInfo), numberFormatInfo.CurrencyDecimalDigits, false);
            // 'd' uses the bool constructor, so it is integral with a default precision of 1.
            formatMap["d"] = new FormatMapEntry(GenerateNumberFormat(numberFormatInfo, "0"), true);
            formatMap["e"] = new FormatMapEntry(@"e-0\.######", 6);
            // 'f' and 'n' default to NumberDecimalDigits. For a culture with 0 there, the
            // precision constructor marks them integral.
            formatMap["f"] = new FormatMapEntry(GenerateNumberFormat(numberFormatInfo, "#0"), numberFormatInfo.NumberDecimalDigits);
            formatMap["g"] = new FormatMapEntry("General", false);
            formatMap["n"] = new FormatMapEntry(GenerateNumberFormat(numberFormatInfo, "#,##0"), numberFormatInfo.NumberDecimalDigits);
            formatMap["p"] = new FormatMapEntry(@"0\.#%", numberFormatInfo.PercentDecimalDigits);
            formatMap["r"] = new FormatMapEntry("General", false);
            formatMap["x"] = new FormatMapEntry("General", true);

            return formatMap;
        }

        /// <summary>
        /// Indexed by NumberFormatInfo.CurrencyPositivePattern. '$' is replaced by the currency
        /// symbol and '#' marks the number; every literal is backslash-escaped for Excel.
        /// </summary>
        private static readonly string[] positiveCurrencyPatterns =
        {
            @"\$#",
            @"#\$",
            @"\$\ #",
            @"#\ \$"
        };

        /// <summary>
        /// Indexed by CurrencyNegativePattern, with the same placeholders. Index 0 is the
        /// parenthesised form, which is also the fallback.
        /// </summary>
        private static readonly string[] negativeCurrencyPatterns =
        {
            @"\(\$#\)",
            @"\-\$#",
            @"\$\-#",
            @"\$#\-",
            @"\(#\$\)",
            @"\-#\$",
            @"#\-\$",
            @"#\$\-",
            @"\-#\ \$",
            @"\-\ #\$",
            @"#\ \$\-",
            @"#\$\ \-",
            @"#\ \-\$",
            @"\$\ \-#",
            @"\(#\ \$\)",
            @"\$\ #\)"
        };

        /// <summary>
        /// Joins the culture's positive and negative currency layouts with an escaped separator,
        /// then substitutes the real symbol and negative sign. With pattern indexes 0 and 0 and the
        /// symbol "$", the result is \$#\;\(\$#\). An index past the end of a table falls back to
        /// entry 0.
        /// </summary>
        private static string GenerateCurrencyFormat(NumberFormatInfo numberFormatInfo)
        {
            var sb = new StringBuilder();
            sb.Append((numberFormatInfo.CurrencyPositivePattern < positiveCurrencyPatterns.Length) ?
                positiveCurrencyPatterns[numberFormatInfo.CurrencyPositivePattern] : positiveCurrencyPatterns[0]);
            sb.Append(@"\;");
            sb.Append((numberFormatInfo.CurrencyNegativePattern < negativeCurrencyPatterns.Length) ?
                negativeCurrencyPatterns[numberFormatInfo.CurrencyNegativePattern] : negativeCurrencyPatterns[0]);
            sb.Replace("$", numberFormatInfo.CurrencySymbol);
            sb.Replace("-", numberFormatInfo.NegativeSign);
            sb.Replace(@"\ ", @"\ ");
            return sb.ToString();
        }

        /// <summary>
        /// Indexed by NumberNegativePattern; 'n' marks the number and '-' the culture's negative
        /// sign.
        /// </summary>
        private static readonly string[] negativeNumberPatterns =
        {
            "(n)",
            "-n",
            "- n",
            "n-",
            "n -"
        };

        /// <summary>
        /// Produces a positive part, an escaped separator and a negative part by substituting the
        /// digit template for 'n'. With NumberNegativePattern 1 and the template "#0", n\;-n
        /// becomes #0\;-#0. An out-of-range index uses "-n".
        /// </summary>
        private static string GenerateNumberFormat(NumberFormatInfo numberFormatInfo, string number)
        {
            var sb = new StringBuilder(@"n\;");
            sb.Append((numberFormatInfo.NumberNegativePattern < negativeNumberPatterns.Length) ?
                negativeNumberPatterns[numberFormatInfo.NumberNegativePattern] : negativeNumberPatterns[1]);
            sb.Replace("-", numberFormatInfo.NegativeSign);
            sb.Replace("n", number);
            return sb.ToString();
        }
        #endregion Double

        // Parent: Excel
        // http://msdn.microsoft.com/en-us/library/bb970120(v=EXCHG.140).aspx
        // http://office.microsoft.com/en-us/excel-help/number-format-codes-HP010342740.aspx
        // https://en.wikipedia.org/wiki/Unicode_characters
        private static bool ConvertNumberFormatPattern(int currencyCultureId, ref string excelFormat)
        {
            var sb = new StringBuilder();
            string srcPattern = excelFormat;
            bool inSkipCharsPrefix = false;
            string currencySymbol = null;
            // With id 0 there is no symbol to look for, and prevSectionCharLen stays 0, which
            // turns off the currency check in the loop.
            if (currencyCultureId != 0)
            {
                CultureInfo currencyCulture = GetCultureInfo(currencyCultureId);
                if (currencyCulture != null)
                {
                    currencySymbol = currencyCulture.NumberFormat.CurrencySymbol;
                }
            }
            // Length of the currency symbol; the loop compares a substring of this length at each
            // position.
            int prevSectionCharLen = currencySymbol == null ? 0 : currencySymbol.Length;

            int sectionCount = 0;
            for (int charIndex = 0, charsLen = srcPattern.Length; charIndex < charsLen; charIndex++)
            {
                // currency symbol
                if (prevSectionCharLen > 0 && charIndex + prevSectionCharLen - 1 < charsLen &&
                    srcPattern.Substring(charIndex, prevSectionCharLen) == currencySymbol)
                {
                    // The matched symbol becomes [$symbol-hexid]: "$" with id 1033 yields
                    // [$$-409]. The index then skips the rest of a multi-character symbol.
                    sb.Append(@"[$");
                    sb.Append(currencySymbol);
                    sb.Append("-");
                    sb.Append(Convert.ToString(currencyCultureId, 16));
                    sb.Append("]");
                    charIndex += prevSectionCharLen - 1;
                    continue;
                }

                char c = srcPattern[charIndex];
                switch (c)
                {
                    // Digit placeholders and the decimal point are copied and mark that a number
                    // has started, which lets a following 'E' be read as an exponent.
                    case '0':
                    case '#':
                    case '.':
                        sb.Append(c);
                        inSkipCharsPrefix = true;
                        break;

                    case ',':
                    case '%':
                        sb.Append(c);
                        break;

                    // Separators are counted for the four-section check after the loop, and each
                    // one resets the number-started flag for the next section.
                    case ';':
                        sectionCount++;
                        sb.Append(c);
                        inSkipCharsPrefix = false;
                        break;

                    case 'E':
                    case 'e':
                        {
                            // After a placeholder, an 'E' followed by an optional sign and at
                            // least one digit becomes E+ or E- with those digits; '-' is inserted
                            // when no sign is given. So "0.00e3" becomes 0.00E-3 and "0.0E+02"
                            // stays 0.0E+02. Otherwise the letter is escaped and the scan resumes
                            // with the character that stopped it.
                            if (inSkipCharsPrefix)
                            {
                                var tempSb = new StringBuilder(c.ToString());
                                bool hasSign = false;
                                if (charIndex + 1 >= charsLen)
                                {
                                    sb.Append(@"\");
                                    sb.Append(tempSb);
                                    break;
                                }
                                c = srcPattern[++charIndex];
                                if (c == ';')
                                {
                                    // section delimeter skip
                                    sb.Append(@"\");
                                    sb.Append(tempSb);
                                    // Stepping back lets the outer loop process the ';' itself, so
                                    // the section is still counted.
                                    charIndex--;
                                    break;
                                }
                                if (c == '-' || c == '+')
                                {
                                    hasSign = true;
                                    tempSb.Append(c);
                                    if (charIndex + 1 >= charsLen)
                                    {
                                        sb.Append(@"\");
                                        sb.Append(tempSb);
                                        break;
                                    }
                                    c = srcPattern[++charIndex];
                                }

                                if (!char.IsNumber(c))
                                {
                                    sb.Append(@"\");
                                    sb.Append(tempSb);
                                    // The non-digit is left for the outer loop to handle on its
                                    // next pass.
                                    charIndex--;
                                    break;
                                }
                                if (!hasSign)
                                {
                                    tempSb.Append("-");
                                }
                                tempSb[0] = 'E';
                                do
                                {
                                    tempSb.Append(c);
                                    if (++charIndex >= charsLen)
                                    {
                                        break; // force jump to outside of do-while loop
                                    }
                                    c = srcPattern[charIndex];
                                }
                                while (char.IsNumber(c));
                                sb.Append(tempSb);
                                // The do-while stops one past the last digit; stepping back
                                // offsets the for-loop's increment.
                                charIndex--;
                                break;
                            }
                            // Before any placeholder, 'E' is a literal and is escaped.
                            sb.Append(@"\");
                            sb.Append(c);
                            break;
                        }

                    case '[':
                        // Any bracketed group, including a currency token already emitted above,
                        // is copied verbatim through its closing bracket. With no closing bracket,
                        // nothing is emitted for the '['.
                        int closeIndex = srcPattern.IndexOf(']', charIndex);
                        if (closeIndex > charIndex)
                        {
                            // currency symbol sequence has been handed earlier
                            sb.Append(srcPattern.Substring(charIndex, closeIndex - charIndex + 1));
                            charIndex = closeIndex;
                        }
                        break;

                    default:
                        if (!ConvertCommonPattern(ref charIndex, excelFormat, sb))
                        {
                            return false;
                        }
                        break;
                }
            }
            // Exactly three separators mean four sections. The fourth is wrapped in quotes unless
            // it is empty or already contains a quote or an escaped zero.
            if (sectionCount == 3)
            {
                var sections = sb.ToString().Split(';');
                if (sections.Length == 4 && !sections[3].Contains("\"@\"")
                    && !sections[3].Contains(@"""") && sections[3].Length > 0
                    && !sections[3].Contains(@"\0"))
                {
                    sections[3] = @"""" + sections[3] + @"""";
                    sb.Clear();
                    sb.Append(sections[0]).Append(';').Append(sections[1]).Append(';')
                        .Append(sections[2]).Append(';').Append(sections[3]);
                }
            }

            excelFormat = sb.ToString();
            return true;
        }

        #endregion Format converter

        #region DateTime
        /// <summary>
        /// Earliest DateTime that GetExcelValue writes as a date serial; earlier dates become text.
        /// </summary>
        private static readonly DateTime DATE_FIRST_VALID = new DateTime(1900, 3, 1);

        /// <summary>
        /// Builds the Excel code for DateTime values. A one-letter standard format is first
        /// expanded to the culture's first matching pattern, and then the pattern's tokens are
        /// translated. A [$-hex] locale prefix is added when a culture id is given or when the
        /// standard letter was flagged culture-neutral. An empty format or an unresolvable culture
        /// id returns false, so the value becomes text.
        /// </summary>
        private static bool ConvertDateTimeExcelFormat(FormatDefinition formatDef, out string excelFormat)
        {
            excelFormat = formatDef.OutputFormat;
            if (string.IsNullOrEmpty(excelFormat))
            {
                excelFormat = null;
                return false;
            }

            bool isInvariantCultureFormat = false;
            CultureInfo culture = GetCultureInfo(formatDef.CultureId);
            if (culture == null)
            {
                return false;
            }

            // standard .Net DateTime formats
            if (excelFormat.Length == 1)
            {
                // These letters get the invariant culture's locale prefix instead of the caller's.
                // "i" is then rejected by ConvertDateTimeFormatStandard.
                if (excelFormat == "d" || excelFormat == "s" ||
                    excelFormat == "u" || excelFormat == "i")
                {
                    isInvariantCultureFormat = true;
                }
                if (!ConvertDateTimeFormatStandard(culture, ref excelFormat))
                {
                    return false;
                }
            }

            if (!ConvertDateTimeFormatPattern(culture, ref excelFormat))
            {
                return false;
            }

            // Culture id 0 stands for the invariant culture and gets no prefix unless the format
            // was flagged above. Id 1033 gives [$-409]; ids listed in the special calendar table
            // are replaced first.
            if (formatDef.CultureId != 0 || isInvariantCultureFormat)
            {
                int calendarCultureID = ConvertCalendarCultureID(
                    isInvariantCultureFormat ? INVARIANT_CULTURE_LCID : formatDef.CultureId);
                excelFormat = string.Format("[$-{0}]", calendarCultureID.ToString("x")) + excelFormat;
            }

            return true;
        }

        /// <summary>
        /// Replaces a standard letter with the first pattern the culture lists for it, for example
        /// the short date pattern for "d". A letter the culture does not define throws
        /// ArgumentException, and the method returns false.
        /// </summary>
        private static bool ConvertDateTimeFormatStandard(CultureInfo culture, ref string excelFormat)
        {
            if (excelFormat == "i")
            {
                return false;
            }
            try
            {
                excelFormat = culture.DateTimeFormat.GetAllDateTimePatterns(excelFormat[0])[0];
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }

        // Parent: Excel
        // http://office.microsoft.com/en-us/excel-help/number-format-codes-HP010342740.aspx
        // https://en.wikipedia.org/wiki/Unicode_characters
        private static bool ConvertDateTimeFormatPattern(CultureInfo culture, ref string excelFormat)
        {
            StringBuilder sb = new StringBuilder();
            var patterns = new StringBuilder();
            bool lastIsSingleCustomFormat = false;
            bool inSingleCustomFormat = false;
            int lastPatternPos = -1;
            int charIndex = 0;
            // Records a date/time letter. When this letter or the previous one came from a
            // %-prefixed single specifier and both letters are equal, a non-breaking space is
            // emitted between them. Excel then does not read them as one longer token: "%d%d"
            // becomes d, NBSP, d rather than dd.
            Action<char> addToPatterns = (c =>
            {
                if (lastIsSingleCustomFormat ||
                    (inSingleCustomFormat && lastPatternPos >= 0 && lastPatternPos == charIndex - 2))
                {
                    if (patterns[patterns.Length - 1] == c)
                    {
                        sb.Append("\u00A0");
                    }
                }
                lastIsSingleCustomFormat = inSingleCustomFormat;
                lastPatternPos = charIndex;
                patterns.Append(c);
            });
            // True only when the culture has neither an AM nor a PM designator. 't' specifiers are
            // translated only when this is false.
            bool isAmPmDefined = (string.IsNullOrEmpty(culture.DateTimeFormat.AMDesignator) &&
                string.IsNullOrEmpty(culture.DateTimeFormat.PMDesignator));

            var chars = excelFormat.ToCharArray();
            int charsLen = chars.Length;
            for (charIndex = 0; charIndex < charsLen; charIndex++)
            {
                char c = chars[charIndex];
                switch (c)
                {
                    // '%' marks the next character as a single specifier. continue skips the reset
                    // at the end of the loop, so the flag reaches that character.
                    case '%':
                        inSingleCustomFormat = true;
                        continue;
                    // Both 'g' and 'gg' emit mmmm.
                    case 'g':
                        if (charIndex < charsLen - 1 && chars[charIndex + 1] == 'g')
                        {
                            ++charIndex; // two g's
                        }
                        sb.Append("mmmm"); // 'period/era month name'/'period/era abbreviated month name'
                        break;

                    // Next block of symbols are not nesessary, but we cannot be sure
                    // that it doesn't break another valid excel symbol groups
                    case 'K':
                    // Time-zone specifiers have no translation, so the whole conversion is given
                    // up and the value becomes text.
                    case 'z':
                        return false;

                    // Fractional-second specifiers likewise abandon the conversion.
                    case 'F':
                    case 'f':
                        return false;
                    // A single 't' emits A/P, while 'tt' or any longer run emits AM/PM; the extra
                    // t's are consumed.
                    case 't':
                        if (!isAmPmDefined)
                        {
                            addToPatterns(c);
                            bool isSingleT = true;
                            while (charIndex + 1 < charsLen && chars[charIndex + 1] == 't')
                            {
                                isSingleT = false;
                                ++charIndex;
                            }
                            if (isSingleT)
                            {
                                sb.Append("A/P"); // t
                            }
                            else
                            {
                                sb.Append("AM/PM"); // tt
                            }
                        }
                        break;

                    // These letters are copied unchanged and recorded for the checks after the
                    // loop.
                    case 'd':
                    case 'M':
                    case 'y':
                    case 'm':
                    case 's':
                    case 'H':
                    case 'h':
                    case 'Y':
                        addToPatterns(c);
                        sb.Append(c);
                        break;

                    case '.':
                        sb.Append(@"\");
                        sb.Append(c);
                        break;

                    // The .NET '/' placeholder means the culture's date separator. Each of its
                    // characters is emitted escaped, so a "." separator becomes \.
                    case '/':
                        foreach (char dateSeparator in culture.DateTimeFormat.DateSeparator)
                        {
                            sb.Append(@"\");
                            sb.Append(dateSeparator);
                        }
                        break;
                    // ':' is handled the same way with the culture's time separator.
                    case ':':
                        foreach (char timeSeparator in culture.DateTimeFormat.TimeSeparator)
                        {
                            sb.Append(@"\");
                            sb.Append(timeSeparator);
                        }
                        break;

                    default:
                        if (!ConvertCommonPattern(ref charIndex, excelFormat, sb))
                        {
                            return false;
                        }
                        break;
                }
                // Resets the single-specifier flag after every character except '%'.
                inSingleCustomFormat = false;
            }

            // Only lowercase 'm' counts here. "MMMM" passes the check, because 'M' is recorded as
            // is.
            if (patterns.Length > 0)
            {
                bool allMsArray = true;
                var patternsStr = patterns.ToString();
                for (int i = 0; i < patternsStr.Length; i++)
                {
                    if (patternsStr[i] != 'm')
                    {
                        allMsArray = false;
                        break;
                    }
                }
                if (allMsArray)
                {
                    // 'Excel does not allow the formatting of a date with only the "m" 
                    // ... formatting option, or only the "mmm" option.'
                    // http://msdn.microsoft.com/en-us/library/scbetf36a18
                    return false;
                }
            }

            excelFormat = sb.ToString();
            return true;
        }

        /// <summary>
        /// Lazily built table mapping culture ids to the ids used in the date locale prefix; ids
        /// not in it are used unchanged.
        /// </summary>
        private static Dictionary<int, int> _specialCalendarCultures;

        /// <summary>
        /// Fills the table under the shared lock on first use, then looks the id up. 1033 is not in
        /// the table and is returned as is.
        /// </summary>
        private static int ConvertCalendarCultureID(int cultureId)
        {
            if (_specialCalendarCultures == null)
            {
                lock (_lockObj)
                {
                    if (_specialCalendarCultures == null)
                    {
                        _specialCalendarCultures = new Dictionary<int, int>();
                        _specialCalendarCultures.Add(1025, 17171457);
                        _specialCalendarCultures.Add(1054, 17235968);
                        _specialCalendarCultures.Add(1125, 17171557);
                        _specialCalendarCultures.Add(1164, 394380);
                        _specialCalendarCultures.Add(1123, 394339);
                        _specialCalendarCultures.Add(3076, 2057);
                    }
                }
            }
            int calendar;
            if (_specialCalendarCultures.TryGetValue(cultureId, out calendar))
            {
                return calendar;
            }

            return cultureId;
        }
        #endregion DateTime

        #region Common
        /// <summary>
        /// 0 means the invariant culture. An id the CultureInfo constructor rejects yields null.
        /// The number and date converters treat null as failure, while FormatNamed substitutes the
        /// thread culture.
        /// </summary>
        private static CultureInfo GetCultureInfo(int cultureId)
        {
            if (cultureId == 0)
            {
                return CultureInfo.InvariantCulture;
            }
            try
            {
                return new CultureInfo(cultureId);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Converts one literal or escape sequence shared by number and date patterns and appends
        /// its Excel form to sb. index is advanced past any extra characters consumed, so the
        /// caller's loop continues after them. Every branch returns true.
        /// </summary>
        private static bool ConvertCommonPattern(ref int index, string chars, StringBuilder sb)
        {
            switch (chars[index])
            {
                // Date/time and numbers patterns have additional symbols (defined as wildcards)
                // Folowing code concerns these symbols conversion
                // http://www.dotnetperls.com/format-wildcards

                // symbols that doesn't need to be escaped
                case '-':
                case '+':
                case '$':
                case '(':
                case ')':
                case ' ':
                    // SPACE and NON_BREAKING_SPACE equals for Excel
                    sb.Append(chars[index]);
                    return true;

                // string literal escape chars
                case '\'':
                // Quoted literals in either quote style become one double-quoted Excel literal.
                // The scan ends after the matching quote or at the end of the pattern, so 'abc'
                // becomes "abc".
                case '"':
                    bool isDoubleQuote = chars[index] == '"'; // "ab""cd" - string escape sequence (not supported by displaying as excel formula)
                    sb.Append('"');
                    int i;
                    for (i = index + 1; i < chars.Length; i++)
                    {
                        char c = chars[i];
                        if (isDoubleQuote)
                        {
                            if (c == '"')
                            {
                                ++i;
                                break;
                            }
                        }
                        else
                        {
                            if (c == '\'')
                            {
                                ++i;
                                break;
                            }
                        }
                        if (c == '"')
                        {
                            sb.Append('"');
                            sb.Append(@"\""");
                        }
                        sb.Append(c);
                    }
                    sb.Append('"');
                    // Leaves index on the last consumed character, because the caller's loop
                    // increments it.
                    index = i - 1; // skip parsed sequence
                    return true;

                // Excel ignores escaped symbols with a few exceptions
                case '\0':
                    // A NUL character is written as the two-character sequence \0.
                    sb.Append(@"\0");
                    return true;
                case '\\':
                    // A backslash is copied together with the character it escapes; a trailing
                    // backslash emits nothing.
                    if (++index < chars.Length)
                    {
                        sb.Append(chars[index - 1]); // escaping
                        sb.Append(chars[index]);
                    }
                    return true;

                // '_' followed by a character is copied as Excel's width-padding pair, for example
                // _). A trailing '_' becomes a non-breaking space.
                case '_':
                    if (index + 1 >= chars.Length)
                    {
                        sb.Append("\u00A0");
                        return true;
                    }
                    sb.Append(chars[index]);
                    sb.Append(chars[++index]);
                    return true;

                // any Excel escaped char
                default:
                    // Any other character, such as a letter, is emitted backslash-escaped so Excel
                    // shows it literally: x becomes \x.
                    sb.Append(@"\");
                    sb.Append(chars[index]);
                    return true;
            }
        }

        #endregion Common
        #region Helper classes

        /// <summary>
        /// Immutable cache key for ConvertedFormats. Equality compares the format text ordinally,
        /// the value type and both culture ids. The hash XORs the four hashes, so equal definitions
        /// land in the same bucket.
        /// </summary>
        internal sealed class FormatDefinition
        {
            private readonly string _outputFormat;
            private readonly Type _valueType;
            private readonly int _cultureId;
            private readonly int _currencyCultureId;

            public FormatDefinition(string outputFormat, Type valueType, int cultureId, int currencyCultureId)
            {
                // Rejecting a null format or type here lets Equals and GetHashCode skip null
                // checks.
                if (outputFormat == null)
                {
                    throw new ArgumentNullException("outputFormat");
                }
                if (valueType == null)
                {
                    throw new ArgumentNullException("valueType");
                }

                _outputFormat = outputFormat;
                _valueType = valueType;
                _cultureId = cultureId;
                _currencyCultureId = currencyCultureId;
            }

            public string OutputFormat
            {
                get { return _outputFormat; }
            }

            public Type ValueType
            {
                get { return _valueType; }
            }

            public int CultureId
            {
                get { return _cultureId; }
            }

            public int CurrencyCultureId
            {
                get { return _currencyCultureId; }
            }

            public override bool Equals(object obj)
            {
                var def = obj as FormatDefinition;

                if (def != null)
                {
                    return (OutputFormat == def.OutputFormat)
                        && (ValueType.Equals(def.ValueType))
                        && (CultureId == def.CultureId) 
                        && (CurrencyCultureId == def.CurrencyCultureId);
                }
                
                return false;
            }

            public override int GetHashCode()
            {
                return OutputFormat.GetHashCode()
                    ^ ValueType.GetHashCode()
                    ^ CultureId.GetHashCode()
                    ^ CurrencyCultureId.GetHashCode();
            }
        }

        #region Conversion
        /// <summary>
        /// String conversion helpers. Within this class, DoubleType and BooleanType use its
        /// IsHexOrOctValue and StrCmp.
        /// </summary>
        private class StringType
        {
            public static string FromObject(System.Object Value)
            {
                return FromObject(Value, null);
            }

            /// <summary>
            /// Dispatches on the IConvertible type code and turns rank-1 char arrays into strings.
            /// Any other value throws InvalidCastException. The floating and decimal branches
            /// format with the culture's NumberFormat.
            /// </summary>
            public static string FromObject(System.Object Value, CultureInfo culture)
            {
                if (Value == null)
                {
                    return null;
                }

                IConvertible ValueInterface = Value as IConvertible;
                if (ValueInterface != null)
                {
                    switch (ValueInterface.GetTypeCode())
                    {
                        case TypeCode.Boolean:
                            return FromBoolean(ValueInterface.ToBoolean(culture));
                        case TypeCode.Byte:
                            return FromByte(ValueInterface.ToByte(culture));
                        case TypeCode.Int16:
                            return FromShort(ValueInterface.ToInt16(culture));
                        case TypeCode.Int32:
                            return FromInteger(ValueInterface.ToInt32(culture));
                        case TypeCode.Int64:
                            return FromLong(ValueInterface.ToInt64(culture));
                        case TypeCode.Single:
                            return FromSingle(ValueInterface.ToSingle(culture), culture.NumberFormat);
                        case TypeCode.Double:
                            return FromDouble(ValueInterface.ToDouble(culture), culture.NumberFormat);
                        case TypeCode.Decimal:
                            return FromDecimal(ValueInterface.ToDecimal(culture), culture.NumberFormat);
                        case TypeCode.String:
                            return ValueInterface.ToString(culture);
                        case TypeCode.Char:
                            return FromChar(ValueInterface.ToChar(culture));
                        case TypeCode.DateTime:
                            return FromDate(ValueInterface.ToDateTime(culture));
                    }
                }
                else
                {
                    if (Value is Char[])
                    {
                        if (((Array)Value).Rank == 1)
                        {
                            return new string(CharArrayType.FromObject(Value));
                        }
                    }
                }

                throw new InvalidCastException("Cannot convert value " + Value.ToString());
            }

            private const string GENERAL_FORMAT = "G";

            public static string FromBoolean(bool Value)
            {
                return Value ? bool.TrueString : bool.FalseString;
            }

            public static string FromByte(byte Value)
            {
                return Value.ToString(null, null);
            }
            public static string FromShort(short Value)
            {
                return Value.ToString(null, null);
            }
            public static string FromInteger(int Value)
            {
                return Value.ToString(null, null);
            }
            public static string FromLong(long Value)
            {
                return Value.ToString(null, null);
            }
            public static string FromSingle(float Value)
            {
                return FromSingle(Value, null);
            }

            public static string FromSingle(float Value, NumberFormatInfo NumberFormat)
            {
                return Value.ToString(null, NumberFormat);
            }

            public static string FromDouble(double Value)
            {
                return FromDouble(Value, null);
            }

            public static string FromDouble(double Value, NumberFormatInfo NumberFormat)
            {
                // "R" round-trips the double, so parsing the text gives back the same value.
                return Value.ToString("R", NumberFormat);
            }

            public static string FromDecimal(decimal Value)
            {
                return FromDecimal(Value, null);
            }

            public static string FromDecimal(decimal Value, NumberFormatInfo NumberFormat)
            {
                // G29 prints every significant digit a decimal can hold.
                return Value.ToString("G29", NumberFormat);
            }

            public static string FromChar(char Value)
            {
                return Value.ToString();
            }

            /// <summary>
            /// Follows how Excel shows a serial number. A value with no date part, or one on the
            /// OLE Automation base day checked below, prints as time only. Midnight prints as date
            /// only, and anything else uses the general pattern. A null provider means the current
            /// culture.
            /// </summary>
            public static string FromDate(DateTime Value)
            {
                // Matching Excel format
                if (Value.TimeOfDay.Ticks == Value.Ticks ||
                    (Value.Year == 1899 && Value.Month == 12 && Value.Day == 30))
                {
                    return Value.ToString("HH:mm:ss", null);
                }
                if (Value.TimeOfDay.Ticks == 0)
                {
                    return Value.ToString("M/d/yyyy", null);
                }
                return Value.ToString("G", null);
            }

            public static int StrCmp(string sLeft, string sRight, bool TextCompare)
            {
                return StrCmp(sLeft, sRight, TextCompare, null);
            }

            /// <summary>
            /// A text comparison ignores case, accents, kana type and width under the given or
            /// current culture; otherwise the comparison is ordinal. Null strings compare as empty.
            /// </summary>
            public static int StrCmp(string sLeft, string sRight, bool TextCompare, CultureInfo culture)
            {
                if (culture == null)
                {
                    culture = Thread.CurrentThread.CurrentCulture;
                }
                if (sLeft == null)
                {
                    sLeft = "";
                }
                if (sRight == null)
                {
                    sRight = "";
                }

                if (TextCompare)
                {
                    return culture.CompareInfo.Compare(
                        sLeft, sRight,
                        CompareOptions.IgnoreCase |
                        CompareOptions.IgnoreNonSpace |
                        CompareOptions.IgnoreKanaType |
                        CompareOptions.IgnoreWidth);
                }
                else
                {
                    return string.CompareOrdinal(sLeft, sRight);
                }
            }

            /// <summary>
            /// Skips leading ASCII and ideographic spaces, then reads &amp;h as hexadecimal or
            /// &amp;o as octal; "&amp;h1F" sets 31 and returns true. Any other first non-space
            /// character returns false. A letter after '&amp;' other than lowercase h or o throws
            /// FormatException, so "&amp;H1F" throws, and Convert.ToInt64 throws on bad digits.
            /// </summary>
            public static bool IsHexOrOctValue(string Value, ref Int64 i64Value)
            {
                for (int i = 0, loopTo = Value.Length; i < loopTo; i++)
                {
                    switch (Value[i])
                    {
                        case ' ':
                        case '\u3000':
                            {
                                break;
                            }

                        case '&':
                            {
                                char chType = Value[i + 1];
                                string strHOValue = Value.Substring(i + 2);
                                switch (chType)
                                {
                                    case 'h':
                                        {
                                            i64Value = Convert.ToInt64(strHOValue, 16);
                                            return true;
                                        }

                                    case 'o':
                                        {
                                            i64Value = Convert.ToInt64(strHOValue, 8);
                                            return true;
                                        }

                                    default:
                                        {
                                            throw new FormatException();
                                        }
                                }
                            }

                        default:
                            {
                                return false;
                            }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Coerces objects to double. Null is 0, booleans give 1 or 0, numeric types widen, and
        /// strings are parsed, including &amp;h and &amp;o forms.
        /// </summary>
        internal class DoubleType
        {
            private static double DecimalToDouble(IConvertible ValueInterface)
            {
                return Convert.ToDouble(ValueInterface.ToDecimal(null));
            }

            public static double FromObject(object Value, CultureInfo culture)
            {
                return FromObject(Value, null, culture);
            }

            /// <summary>
            /// Each numeric case unboxes directly when the object has exactly that type, and
            /// otherwise goes through IConvertible. Non-convertible values and unlisted type codes
            /// throw InvalidCastException.
            /// </summary>
            public static double FromObject(System.Object Value, NumberFormatInfo NumberFormat, CultureInfo culture)
            {
                IConvertible ValueInterface;
                if (Value == null)
                {
                    return 0.0;
                }

                try
                {
                    ValueInterface = (IConvertible)Value;
                }
                catch (Exception)
                {
                    ValueInterface = null;
                }

                if (ValueInterface != null)
                {
                    switch (ValueInterface.GetTypeCode())
                    {
                        case TypeCode.Boolean:
                            {
                                return ValueInterface.ToBoolean(null) ? 1.0 : 0.0;
                            }

                        case TypeCode.Byte:
                            {
                                return Value is byte ? (double)((byte)Value) : ValueInterface.ToByte(null);
                            }

                        case TypeCode.Int16:
                            {
                                return Value is short ? (double)((short)Value) : ValueInterface.ToInt16(null);
                            }

                        case TypeCode.Int32:
                            {
                                return Value is int ? (double)((int)Value) : ValueInterface.ToInt32(null);
                            }

                        case TypeCode.Int64:
                            {
                                return Value is long ? (double)((long)Value) : ValueInterface.ToInt64(null);
                            }

                        case TypeCode.Single:
                            {
                                return Value is float ? (double)((float)Value) : ValueInterface.ToSingle(null);
                            }

                        case TypeCode.Double:
                            {
                                return Value is double ? (double)Value : ValueInterface.ToDouble(null);
                            }

                        case TypeCode.Decimal:
                            {
                                return DecimalToDouble(ValueInterface);
                            }

                        case TypeCode.String:
                            return FromString(ValueInterface.ToString(culture), NumberFormat, culture);
                    }
                }

                throw new InvalidCastException("Cannot convert value " + Value.ToString() + " to type Double.");
            }

            /// <summary>
            /// Null is 0. Hexadecimal and octal forms are tried before Parse, and a FormatException
            /// from either is rethrown as InvalidCastException.
            /// </summary>
            public static double FromString(string Value, NumberFormatInfo NumberFormat, CultureInfo culture)
            {
                // Check for empty or null value
                if (Value == null)
                {
                    return 0.0;
                }
                // Converting hexa- and octal- to double
                try
                {
                    Int64 i64Value = 0;
                    if (StringType.IsHexOrOctValue(Value, ref i64Value))
                    {
                        return i64Value;
                    }
                    // try to convert string to double
                    return Parse(Value, NumberFormat, culture);
                }
                catch (FormatException ex)
                {
                    throw new InvalidCastException("String cannot be cast to Double: " + ex.ToString());
                }
            }

            public static double Parse(string Value, CultureInfo culture)
            {
                return Parse(Value, culture.NumberFormat, culture);
            }

            /// <summary>
            /// Parses with NumberStyles.Any first. On failure, a second parse without
            /// currency-symbol handling is tried, but only when the culture's currency and number
            /// decimal separators differ and the text contains the number separator. Otherwise the
            /// first exception is rethrown.
            /// </summary>
            public static double Parse(string Value, NumberFormatInfo NumberFormat, CultureInfo culture)
            {
                try
                {
                    return double.Parse(Value, NumberStyles.Any, NumberFormat);
                }
                catch (Exception ex)
                {
                    if (NumberFormat == null)
                    {
                        // A null NumberFormat falls back to the thread culture's, so the separator
                        // comparison below has values to compare.
                        NumberFormat = Thread.CurrentThread.CurrentCulture.NumberFormat;
                    }
                    if (FormatConverter.StringType.StrCmp(NumberFormat.CurrencyDecimalSeparator, NumberFormat.NumberDecimalSeparator, false) != 0)
                    {
                        if (InternalInStrBinary(0, Value, NumberFormat.NumberDecimalSeparator) != -1)
                        {
                            return double.Parse(Value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowParentheses | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, NumberFormat);
                        }
                    }
                    throw ex;
                }
            }

            /// <summary>
            /// This function returns 0 based posistion!!!
            /// </summary>
            private static int InternalInStrBinary(int StartPos, string sSrc, string sFind)
            {
                // Returns -1 for a null or empty source or a start past its end, and StartPos for
                // an empty search string. Otherwise it returns the ordinal index of sFind at or
                // after StartPos.
                int Length1 = sSrc != null ? sSrc.Length : 0;
                if (StartPos > Length1 || Length1 == 0)
                {
                    return -1;
                }

                int Length2 = sFind != null ? sFind.Length : 0;
                if (Length2 == 0)
                {
                    return StartPos;
                }

                return CultureInfo.InvariantCulture.CompareInfo.IndexOf(sSrc, sFind, StartPos, CompareOptions.Ordinal);
            }
        }

        /// <summary>
        /// Coerces objects to bool.
        /// </summary>
        internal class BooleanType
        {
            private static bool DecimalToBoolean(IConvertible ValueInterface)
            {
                return Convert.ToBoolean(ValueInterface.ToDecimal(null));
            }

            /// <summary>
            /// Null is false. Integer types are true only when positive, so -1 gives false.
            /// Floating-point and decimal values are true when nonzero, and strings go to
            /// FromString. Other values throw InvalidCastException.
            /// </summary>
            public static bool FromObject(object Value)
            {
                IConvertible ValueInterface;
                if (Value == null)
                {
                    return false;
                }

                try
                {
                    ValueInterface = (IConvertible)Value;
                }
                catch (Exception)
                {
                    ValueInterface = null;
                }

                if (ValueInterface != null)
                {
                    switch (ValueInterface.GetTypeCode())
                    {
                        case TypeCode.Boolean:
                            {
                                return Value is bool ? (bool)Value : ValueInterface.ToBoolean(null);
                            }

                        case TypeCode.Byte:
                            {
                                return Value is byte ? (byte)Value > 0 : ValueInterface.ToByte(null) > 0;
                            }

                        case TypeCode.Int16:
                            {
                                return Value is short ? (short)Value > 0 : ValueInterface.ToInt16(null) > 0;
                            }

                        case TypeCode.Int32:
                            {
                                return Value is int ? (int)Value > 0 : ValueInterface.ToInt32(null) > 0;
                            }

                        case TypeCode.Int64:
                            {
                                return Value is long ? (long)Value > 0L : ValueInterface.ToInt64(null) > 0L;
                            }

                        case TypeCode.Single:
                            {
                                return Value is float ? (float)Value != 0.0f : ValueInterface.ToSingle(null) != 0.0f;
                            }

                        case TypeCode.Double:
                            {
                                return Value is double ? (double)Value != 0.0 : ValueInterface.ToDouble(null) != 0.0;
                            }

                        case TypeCode.Decimal:
                            {
                                return DecimalToBoolean(ValueInterface);
                            }

                        case TypeCode.String:
                            {
                                return Value is string ? FromString((string)Value) : FromString(ValueInterface.ToString(null));
                            }
                    }
                }

                throw new InvalidCastException("Cannot convert value " + Value.ToString() + " to type Boolean.");
            }

            public static bool FromString(string Value)
            {
                return FromString(Value, null);
            }

            /// <summary>
            /// Tries, in order: a case-insensitive match with "False" or "True", the strings
            /// Convert.ToString gives for bool; &amp;h or &amp;o values, true when positive; then
            /// any number, true when nonzero. "&amp;h0" gives false and "2.5" gives true. A
            /// FormatException is wrapped in a plain Exception.
            /// </summary>
            public static bool FromString(string Value, CultureInfo culture)
            {
                if (culture == null)
                {
                    culture = Thread.CurrentThread.CurrentCulture;
                }

                if (Value == null)
                {
                    Value = "";
                }

                // converting hexa- and octal- to double
                try
                {
                    if (string.Compare(Value, System.Convert.ToString(false), true, culture) == 0) // case insensitive comparison
                    {
                        return false;
                    }
                    if (string.Compare(Value, System.Convert.ToString(true), true, culture) == 0) // case insensitive comparison
                    {
                        return true;
                    }
                    Int64 i64Value = 0;
                    if (StringType.IsHexOrOctValue(Value, ref i64Value))
                    {
                        return i64Value > 0; // return true in case of >0 values, false in case of <0 or =0. This is VBs behaviour
                    }

                    return DoubleType.Parse(Value, culture) != 0.0; // try to convert string to double and return false if zero
                }
                catch (FormatException ex)
                {
                    throw new Exception("String cannot be cast to Boolean", ex);
                }
            }
        }

        /// <summary>
        /// Coerces objects to DateTime: DateTime values pass through, strings are parsed, and
        /// anything else throws InvalidCastException.
        /// </summary>
        internal class DateType
        {
            public static DateTime FromObject(object Value, CultureInfo culture)
            {
                IConvertible ValueInterface;

                try
                {
                    ValueInterface = (IConvertible)Value;
                }
                catch (Exception)
                {
                    ValueInterface = null;
                }

                if (ValueInterface != null)
                {
                    switch (ValueInterface.GetTypeCode())
                    {
                        case TypeCode.DateTime:
                            {
                                return ValueInterface.ToDateTime(null);
                            }

                        case TypeCode.String:
                            // The string overload is called without a culture, so parsing uses the
                            // current culture.
                            return FromString(ValueInterface.ToString(null));
                    }
                }

                throw new InvalidCastException("Cannot convert value " + Value.ToString() + " to type DateTime.");
            }

            public static DateTime FromString(string Value)
            {
                return FromString(Value, null);
            }

            public static DateTime FromString(string Value, CultureInfo culture)
            {
                try
                {
                    // Whitespace is allowed anywhere. NoCurrentDateDefault gives a time-only
                    // string such as "14:30" the DateTime minimum date instead of today, which
                    // StringType.FromDate then prints as time only.
                    return DateTime.Parse(Value, culture,
                        DateTimeStyles.AllowLeadingWhite |
                        DateTimeStyles.AllowTrailingWhite |
                        DateTimeStyles.AllowInnerWhite |
                        DateTimeStyles.NoCurrentDateDefault);
                }
                catch (Exception)
                {
                    // The message quotes at most 32 characters of the input, taken with Left.
                    throw new InvalidCastException(
                        "The string '" + Left(Value, 32) + "' could not be cast to a DateTime.");
                }
            }

            /// <summary>
            /// Returns the first Length characters. A negative Length throws, null or zero gives
            /// "", and a Length at least the string's length returns the string itself;
            /// Left("abcdef", 3) is "abc".
            /// </summary>
            public static string Left(string str, int Length)
            {
                if (Length < 0)
                {
                    throw new ArgumentException("Parameter cannot be negative.", "Length");
                }
                if (str == null || Length == 0)
                {
                    return "";
                }

                if ((Length >= str.Length))
                {
                    return str;
                }
                return str.Substring(0, Length);
            }
        }

        /// <summary>
        /// Coerces objects to char arrays.
        /// </summary>
        internal class CharArrayType
        {

            /// <summary>
            /// Null gives an empty array, and a char array is returned as the same instance.
            /// Strings are split into their characters, and anything else throws
            /// InvalidCastException.
            /// </summary>
            public static char[] FromObject(System.Object Value)
            {
                IConvertible ValueInterface = null;
                if (Value == null)
                {
                    return "".ToCharArray();
                }             

                var charArray = Value as char[];
                if (charArray != null && charArray.Rank == 1)
                {
                    return (char[])Value;
                }

                try
                {
                    ValueInterface = (IConvertible)Value;
                }
                catch (Exception)
                {
                    ValueInterface = null;
                }

                if (ValueInterface != null && ValueInterface.GetTypeCode() == TypeCode.String)
                {
                    return ValueInterface.ToString(null).ToCharArray();
                }

                throw new InvalidCastException("Cannot convert value " + Value.ToString() + " to type Char[].");
            }

            /// <summary>
            /// Null is treated as an empty string.
            /// </summary>
            public static char[] FromString(string Value)
            {
                return (Value ?? "").ToCharArray();
            }
        }

        #endregion Conversion

        /// <summary>
        /// One standard-letter template: the Excel pattern, the precision used when the .NET format
        /// gives none, and whether the number takes no decimal point.
        /// </summary>
        private struct FormatMapEntry
        {
            public readonly string Format;
            public readonly int DefaultPrecision;
            public readonly bool IsIntegral;

            public FormatMapEntry(string format, int precision, bool isIntegral)
            {
                Format = format;
                DefaultPrecision = precision;
                IsIntegral = isIntegral;
            }

            /// <summary>
            /// Precision 0 implies integral, so 'f' for a culture with zero NumberDecimalDigits is
            /// treated as integral.
            /// </summary>
            public FormatMapEntry(string format, int precision)
                : this(format, precision, precision == 0)
            {
            }

            /// <summary>
            /// Integral entries default to one digit and others to none: 'd' gets precision 1 and
            /// 'g' precision 0.
            /// </summary>
            public FormatMapEntry(string format, bool isIntegral)
                : this(format, isIntegral ? 1 : 0, isIntegral)
            {
            }
        }

        #endregion Helper classes
    }
}
