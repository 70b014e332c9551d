/*
 * Turns text typed into a cell into either a formula expression or a primitive value, plus the id
 * of a built-in number format that matches how the text was written. Input led by '=' (or by '+'
 * or '-' when not called from the API) is tried as a formula first. Other input goes through a
 * chain of attempts: grouped or plain numbers, currency, scientific notation, fractions, stripping
 * percent, parentheses, sign and currency symbols and retrying, minute:second times, dates and
 * times, booleans and error names. The steps are joined by goto labels, with one jump back to
 * retry after stripping, and text that no step accepts is stored unchanged as a string. The cell's
 * formatter is consulted so that a value it would show as text is kept as the typed text.
 */
using System;
using System.Globalization;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.UI
{
    public static partial class UIHelper
    {
        #region ParseInput

        /// <summary>
        /// Parses one input string for the cell at row and column. primitiveValue is reused when
        /// not null, and a new Value is created otherwise. builtInNumFmt of 0 means no format is
        /// suggested. The method returns false at only one point: when mode is not Auto and text
        /// that did not start with '+' or '-' is rejected by IsInputtedFormula. Every other path
        /// returns true, with the result being a formula, a number, a date, a boolean, an error or
        /// the original text. The separator arguments override the culture's separators when they
        /// are not '\0'.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal static bool ParseInput(this Worksheet worksheet, string value, bool? isA1Reference, int row, int column, ref GrapeCity.CalcEngine.PrimitiveValue primitiveValue, out GrapeCity.CalcEngine.Expression expression, out int builtInNumFmt, ParseInputMode mode = ParseInputMode.Auto, bool isAPICalling = false, char decimalSeparator = '\0', char groupSeparator = '\0', bool trailingMinusNumbers = false)
        {
            // Marks input led by '+' or '-'. If such input then fails as a formula, it falls
            // through to number parsing instead of being stored as text or rejected, so "-5" still
            // becomes a number.
            bool isFormula = false;
            int valLen = value.Length;

            switch (mode)
            {
                case ParseInputMode.Auto:
                case ParseInputMode.SingleReferenceOrExpression:
                    // An empty string skips the formula test. Number parsing then finds nothing
                    // after trimming and stores it as the original text.
                    if (valLen > 0)
                    {
                        char first = value[0];
                        // With isAPICalling a leading sign does not start a formula, so a value
                        // such as "-5" set through the API goes straight to number parsing. Any
                        // first character other than '=' also breaks out to number parsing.
                        if ((first == '+' || first == '-') && !isAPICalling)
                            isFormula = true;
                        else if (first != '=')
                            break;
                        // A lone "=", "+" or "-" is stored as text with no expression. The jump to
                        // done then gives format 0.
                        if (valLen != 1)
                        {
                            goto case ParseInputMode.Formula;
                        }
                        expression = null;
                        if (primitiveValue is null)
                            primitiveValue = new GrapeCity.CalcEngine.Value();
                        primitiveValue.SetValue(value);
                        goto done;
                    }
                    break;
                case ParseInputMode.Formula:
                    // With no worksheet there is no calc engine to ask, so formula parsing is
                    // skipped and the text is handled as a number or plain text.
                    if (worksheet != null)
                    {
                        // When isA1Reference is null, the workbook set's calc engine reference
                        // style decides how references in the formula are read.
                        bool a1Ref = isA1Reference.HasValue ? isA1Reference.Value : worksheet._workbookSet._calcEngine.IsA1Reference;
                        if (IsInputtedFormula(worksheet, row, column, value, a1Ref, true, isAPICalling, false, out expression))
                        {
                            var workbook = worksheet._workbook;
                            // A format is suggested for a formula only outside import and only
                            // when the AutoFormatting feature is on. Otherwise the id is 0.
                            if (!workbook.IsImporting && workbook._featuresData.AutoFormatting)
                            {
                                builtInNumFmt = expression.GetAutoFormatting(worksheet, row, column, out var _);
                                // Ids of 164 or more are looked up in the workbook's number format
                                // storage. An id that storage does not know, or whose entry
                                // carries a _cellType, is replaced by 0.
                                if (builtInNumFmt >= 164)
                                {
                                    var numberFormats = worksheet._workbook._styles._workbookStyleStorage._numberFormats;
                                    if (numberFormats.IsValidId(builtInNumFmt))
                                    {
                                        var nfEntry = numberFormats.Get(builtInNumFmt);
                                        if (nfEntry._cellType != null)
                                        {
                                            builtInNumFmt = 0;
                                        }
                                    }
                                    else
                                    {
                                        builtInNumFmt = 0;
                                    }
                                }
                            }
                            else
                            {
                                builtInNumFmt = 0;
                            }
                            return true;
                        }
                        else if (!isFormula)
                        {
                            // The formula was rejected and did not start with a sign. Auto mode
                            // keeps the whole input as text. SingleReferenceOrExpression and
                            // Formula modes return false, and expression keeps whatever
                            // IsInputtedFormula set.
                            if (mode == ParseInputMode.Auto)
                            {
                                if (primitiveValue is null)
                                    primitiveValue = new GrapeCity.CalcEngine.Value();
                                primitiveValue.SetValue(value);
                                goto done;
                            }
                            builtInNumFmt = 0;
                            return false;
                        }
                    }
                    // Reached when there is no worksheet, or when sign-led input failed as a
                    // formula. Both cases continue below as a possible number.
                    break;
            }

            expression = null;
            if (primitiveValue is null)
                primitiveValue = new GrapeCity.CalcEngine.Value();

            // Without a worksheet the thread's current culture decides separators, currency
            // symbols and date names for everything below.
            var culture = worksheet != null ? worksheet._workbookSet.Culture : CultureInfo.CurrentCulture;
            CultureInfo enCulture = null;
            bool isPercent = false;
            bool isPercentAlt = false;
            bool isNegative = false;
            bool isCurrency = false;
            // origValue keeps the untrimmed input. Every text fallback stores origValue, so
            // surrounding spaces survive when the input stays text, while the parsing below works
            // on the trimmed copy.
            string origValue = value;
            value = value.Trim();

            bool isJapan = SpreadsheetHelper.IsJapanese(culture);
            // For Japanese cultures the text is converted by CoreRT.GetAnsiCompatibleFromJapanese
            // before any character tests, so the digit and separator checks below run on the
            // converted string.
            if (isJapan)
                value = CoreRT.GetAnsiCompatibleFromJapanese(value);

            valLen = value.Length;
            int valIndexLast = valLen - 1;
            // Input made only of whitespace trims to nothing. It is stored as the original
            // whitespace text with no format.
            if (valIndexLast == -1)
            {
                expression = null;
                primitiveValue.SetValue(origValue);
                builtInNumFmt = 0;
                return true;
            }

            // Tells whether the current stripSymbols pass removed a symbol. It decides the retry
            // jump back to isANumber and whether the currency attempt after a failed parse is
            // skipped.
            bool stripped = false;

            IFormatter fmt;
            // Chooses the formatter that later decides whether a parsed value would show as text.
            // With no worksheet it is the general formatter. During import it is the general one
            // for the culture. Otherwise it comes from the cell.
            if (worksheet == null)
            {
                fmt = NumberFormat.GeneralInternal.GetFormatter(null, null);
            }
            else if (worksheet._workbook.IsImporting)
            {
                fmt = Formatter.GetGeneral(culture, worksheet._workbookSet.LanguagePackage, worksheet._workbookSet);
            }
            else if (row >= 0 && column >= 0)
            {
                var cellValue = worksheet.GetValue(row, column);
                NumberFormat numFmt;
                // A value that already carries a formatter or a format string supplies it
                // directly. Otherwise the number format stored for the cell is used.
                if (cellValue is GrapeCity.CalcEngine.FormattedCellValue fv)
                {
                    fmt = fv.Formatter;
                }
                else if (cellValue is GrapeCity.CalcEngine.IFormattedCellValue f)
                {
                    numFmt = new NumberFormat(f.Format);
                    fmt = numFmt.FormatterInternal(culture, worksheet._workbookSet.LanguagePackage, NumberFormatConvertMode.Current, worksheet._workbookSet);
                }
                else
                {
                    numFmt = worksheet.GetNumberFormat(row, column);
                    fmt = numFmt.GetFormatterInternal(worksheet._workbook._styles._workbookStyleStorage._numberFormats, culture, worksheet._workbookSet.LanguagePackage, NumberFormatConvertMode.Current);
                }
            }
            else
            {
                // Row or column is negative here, yet the same GetNumberFormat and
                // GetFormatterInternal calls are made with them.
                fmt = worksheet.GetNumberFormat(row, column).GetFormatterInternal(worksheet._workbook._styles._workbookStyleStorage._numberFormats, culture, worksheet._workbookSet.LanguagePackage, NumberFormatConvertMode.Current);
            }

            // When the formatter shows any value as text, the input is kept as the original
            // string, and control leaves through done with format 0.
            if (fmt.IsFormattedAsText(FormatResult.AnyValue))
            {
                primitiveValue.SetValue(origValue);
            }
            else
            {
                var nf = culture.NumberFormat;
                bool nfIsNew = false;
                // An unset group separator takes the culture's. A different one is applied to a
                // clone, because Clone returns a writable copy and leaves the culture's own
                // NumberFormatInfo unchanged.
                if (groupSeparator == '\0')
                {
                    groupSeparator = nf.NumberGroupSeparator[0];
                }
                else if (groupSeparator != nf.NumberGroupSeparator[0])
                {
                    nf = (NumberFormatInfo)nf.Clone();
                    nfIsNew = true;
                    nf.NumberGroupSeparator = groupSeparator.ToString();
                    // The currency group separator is set too, so the later parse that allows
                    // currency symbols groups digits the same way as the plain parse.
                    nf.CurrencyGroupSeparator = groupSeparator.ToString();
                }
                // The decimal separator is overridden the same way, cloning only if the group step
                // has not already made a private copy.
                if (decimalSeparator != '\0' && decimalSeparator != nf.NumberDecimalSeparator[0])
                {
                    if (!nfIsNew)
                    {
                        nf = (NumberFormatInfo)nf.Clone();
                    }
                    nf.NumberDecimalSeparator = decimalSeparator.ToString();
                    nf.CurrencyDecimalSeparator = decimalSeparator.ToString();
                }

                // No exponent and no currency symbol are allowed here. Those forms are tried
                // later, in separate parses that add AllowExponent or AllowCurrencySymbol.
                const NumberStyles numberStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowParentheses | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;

                int index;
                double val;
                // When a group separator is present, the grouping is validated before
                // double.TryParse, because AllowThousands alone accepts separators in any
                // position. Each separator must be followed by exactly three ASCII digits. For
                // "1,234.5": the check passes "234", stops at '.', and the parse gives 1234.5 with
                // format 4.
                int groupIndex = CoreRT.IndexOf(value, groupSeparator, 0, valLen);
                if (groupIndex != -1)
                {
                    int sepIndex = groupIndex;
                    index = groupIndex;
                    // Fewer than three characters after the first separator, as in "1,23", cannot
                    // form a group. Control falls straight into notANumber.
                    if (index + 4 <= valLen)
                    {
                        char ch;
                        if (decimalSeparator == '\0')
                        {
                            // From here decimalSeparator holds an actual character. The format
                            // choice at the end of isANumber also relies on this when it looks for
                            // a decimal part.
                            decimalSeparator = nf.NumberDecimalSeparator[0];
                        }
                        while (true)
                        {
                            // Index points at a separator, and the next three characters must all
                            // be digits or the grouping is rejected.
                            if (!IsAsciiDigit(value[index + 1]) || !IsAsciiDigit(value[index + 2]) || !IsAsciiDigit(value[index + 3]))
                                goto notANumber;
                            index += 4;
                            if (index == valLen)
                                goto isANumber;
                            while (IsAsciiDigit(ch = value[index]))
                            {
                                index++;
                                if (index == valLen)
                                    goto isANumber;
                            }
                            // A decimal separator ends the grouping check. The digits after it are
                            // left to double.TryParse.
                            if (index == valLen || ch == decimalSeparator)
                                goto isANumber;
                            // Another group separator needs three more characters after it, or the
                            // text is not a grouped number.
                            if (ch == groupSeparator)
                            {
                                if (index + 4 <= valLen)
                                    continue;
                                goto notANumber;
                            }
                            break;
                        }
                        // An exponent after grouped digits is accepted only if a digit, or a sign
                        // and a digit, follows 'e'. The parse at isANumber has no exponent style,
                        // so such text is taken further on at parseScientific.
                        if ((ch | 0x20) == 'e')
                        {
                            if (index >= valIndexLast)
                                goto notANumber;
                            ch = value[index + 1];
                            if (ch == '+' || ch == '-')
                            {
                                if (index + 2 >= valLen || !char.IsDigit(value[index + 2]))
                                    goto notANumber;
                                goto isANumber;
                            }
                            else if (!char.IsDigit(ch))
                            {
                                goto notANumber;
                            }
                            goto isANumber;
                        }
                        else if (ch == ')' || ch == ' ')
                        {
                            goto isANumber;
                        }
                    }
                // The separator did not start a valid group. The code now looks for a month-name
                // date such as "Jan 5, 2020", a percent sign, or a space followed by '/'. Anything
                // else ends at asText.
                notANumber:
                    if (sepIndex < valIndexLast)
                    {
                        // Pattern "letters, spaces, digits, separator, space, digits": only
                        // whitespace may follow the last digits, or the input becomes text.
                        if (value[sepIndex + 1] == ' ')
                        {
                            index = sepIndex + 2;
                            if (index < valLen && IsAsciiDigit(value[index]))
                            {
                                index++;
                                for (; index < valLen; index++)
                                {
                                    if (!IsAsciiDigit(value[index]))
                                    {
                                        do
                                        {
                                            if (!CoreRT.IsWhiteSpace(value[index]))
                                                goto asText;
                                            index++;
                                        }
                                        while (index < valLen);
                                        break;
                                    }
                                }
                                // This walks back from the separator over digits, whitespace and
                                // letters. For "Jan 5, 2020", sepIndex moves from 5 to 2, index
                                // ends at -1, and subStr is "Jan". That word is compared with the
                                // month names.
                                if (sepIndex > 2)
                                {
                                    sepIndex--;
                                    if (IsAsciiDigit(value[sepIndex]))
                                    {
                                        do
                                        {
                                            sepIndex--;
                                        }
                                        while (sepIndex >= 0 && IsAsciiDigit(value[sepIndex]));
                                        if (sepIndex > 1 && CoreRT.IsWhiteSpace(value[sepIndex]))
                                        {
                                            sepIndex--;
                                            while (sepIndex >= 0 && CoreRT.IsWhiteSpace(value[sepIndex]))
                                            {
                                                sepIndex--;
                                            }
                                            if (sepIndex >= 0 && char.IsLetter(value[sepIndex]))
                                            {
                                                index = sepIndex - 1;
                                                while (index >= 0 && char.IsLetter(value[index]))
                                                {
                                                    index--;
                                                }
                                                var dateTimeFormat = culture.DateTimeFormat;
                                                while (true)
                                                {
                                                    // Abbreviated and full month names of the culture
                                                    // are compared ignoring case, then those of the
                                                    // invariant culture. The loop runs at most twice
                                                    // before giving up to asText.
                                                    var subStr = value.Substring(index + 1, sepIndex - index);
                                                    var strArray = dateTimeFormat.AbbreviatedMonthNames;
                                                    for (int j = 0; j < strArray.Length; j++)
                                                    {
                                                        if (string.Equals(subStr, strArray[j], StringComparison.OrdinalIgnoreCase))
                                                            goto parseDateTime;
                                                    }
                                                    strArray = dateTimeFormat.MonthNames;
                                                    for (int j = 0; j < strArray.Length; j++)
                                                    {
                                                        if (string.Equals(subStr, strArray[j], StringComparison.OrdinalIgnoreCase))
                                                            goto parseDateTime;
                                                    }
                                                    if (dateTimeFormat == DateTimeFormatInfo.InvariantInfo)
                                                        break;
                                                    dateTimeFormat = DateTimeFormatInfo.InvariantInfo;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A leading or trailing '%' sends grouped text to stripSymbols, where
                            // the percent is removed and the rest is parsed again.
                            if (value[0] == '%' || value[valIndexLast] == '%')
                            {
                                goto stripSymbols;
                            }
                            // A space and then a '/' after the separator send the text to
                            // isANumber. If that parse fails, the fraction step further on gets
                            // its turn.
                            index = CoreRT.IndexOf(value, ' ', sepIndex + 1, valIndexLast - sepIndex);
                            if (index != -1)
                            {
                                index = CoreRT.IndexOf(value, '/', index + 1, valIndexLast - index);
                                if (index != -1)
                                {
                                    goto isANumber;
                                }
                            }
                        }
                    }
                // Target of every rejection in the group-separator checks. The typed text is
                // stored unchanged.
                asText:
                    primitiveValue.SetValue(origValue);
                    builtInNumFmt = 0;
                    return true;
                }
            // Entered directly for plain input, and again after stripSymbols has removed percent,
            // parentheses, sign or currency from value. The is* flags record what was removed.
            isANumber:
                if (double.TryParse(value, numberStyles, nf, out val))
                {
                    // A stripped minus sign requires a non-negative remainder that does not itself
                    // start with '(' or '+'. A second sign of either kind keeps the input as text.
                    if (isNegative)
                    {
                        if (val >= 0d)
                        {
                            char c = value[0];
                            if (c != '(' && c != '+')
                                goto setNumber;
                        }
                        primitiveValue.SetValue(origValue);
                        goto done;
                    }
                setNumber:
                    primitiveValue.SetValue(val);
                    // Percent input is scaled by 0.01, with the sign from a stripped minus. "50%"
                    // gives 0.5 and id 9 because 50 is whole with no '.'. "12.5%" gives 0.125 and
                    // id 10. Percent together with currency stays text.
                    if (isPercent || isPercentAlt)
                    {
                        if (isCurrency)
                        {
                            primitiveValue.SetValue(origValue);
                            goto done;
                        }
                        double origValueDouble = val;
                        val = val * (isNegative ? -0.01 : 0.01);
                        if (fmt == null)
                        {
                            var fmtNum = worksheet.GetNumberFormat(row, column);
                            fmt = fmtNum.GetFormatterInternal(worksheet._workbook._styles._workbookStyleStorage._numberFormats, culture, worksheet._workbookSet.LanguagePackage, NumberFormatConvertMode.Current);
                        }
                        if (fmt.IsFormattedAsText(val))
                        {
                            primitiveValue.SetValue(origValue);
                            goto done;
                        }
                        primitiveValue.SetValue(val);
                        builtInNumFmt = origValueDouble == Math.Floor(origValueDouble) && CoreRT.IndexOf(value, '.', 0, valLen) == -1 ? 9 : 10;
                        return true;
                    }
                    else if (isCurrency)
                    {
                        // Currency input is negated if a minus was stripped. "$1,234" gives 1234
                        // with id 6. "$1.50" gives 1.5 with id 8, because it has a fraction or a
                        // '.'.
                        if (isNegative)
                        {
                            val = -val;
                        }
                        if (fmt == null)
                        {
                            var fmtNum = worksheet.GetNumberFormat(row, column);
                            fmt = fmtNum.GetFormatterInternal(worksheet._workbook._styles._workbookStyleStorage._numberFormats, culture, worksheet._workbookSet.LanguagePackage, NumberFormatConvertMode.Current);
                        }
                        if (fmt.IsFormattedAsText(val))
                        {
                            primitiveValue.SetValue(origValue);
                            goto done;
                        }
                        primitiveValue.SetValue(val);
                        builtInNumFmt = val != Math.Floor(val) || CoreRT.IndexOf(value, '.', 0, value.Length) >= 0 ? 8 : 6;
                        return true;
                    }
                    else if (isNegative)
                    {
                        if (val < 0d)
                        {
                            // 負号が2回あるのでだめ
                            primitiveValue.SetValue(origValue);
                        }
                        else
                        {
                            // A stripped minus on a plain number is applied here. The number is
                            // kept only if the cell's formatter would not show it as text.
                            val = -val;
                            if (fmt == null)
                            {
                                var fmtNum = worksheet.GetNumberFormat(row, column);
                                fmt = fmtNum.GetFormatterInternal(worksheet._workbook._styles._workbookStyleStorage._numberFormats, culture, worksheet._workbookSet.LanguagePackage, NumberFormatConvertMode.Current);
                            }
                            if (fmt.IsFormattedAsText(val))
                            {
                                primitiveValue.SetValue(origValue);
                                goto done;
                            }
                            primitiveValue.SetValue(val);
                        }
                    }
                    else
                    {
                        // Only the unsigned plain case reaches here. This is the single place that
                        // can return id 37.
                        if (fmt == null)
                        {
                            var fmtNum = worksheet.GetNumberFormat(row, column);
                            fmt = fmtNum.GetFormatterInternal(worksheet._workbook._styles._workbookStyleStorage._numberFormats, culture, worksheet._workbookSet.LanguagePackage, NumberFormatConvertMode.Current);
                        }
                        if (fmt.IsFormattedAsText(val))
                        {
                            primitiveValue.SetValue(origValue);
                            goto done;
                        }
                        // A parenthesised negative with grouping gets id 37. For example,
                        // "(1,234)" passes the group check at ')', parses as -1234 and returns
                        // here.
                        if (val < 0d && value[0] == '(' && groupIndex >= 0)
                        {
                            builtInNumFmt = 37;
                            return true;
                        }
                    }

                    // Grouped numbers get 4 when a decimal separator appears and 3 otherwise.
                    // Ungrouped numbers get 0. For "1,234.5" this gives 4, and for "1,234" it
                    // gives 3.
                    builtInNumFmt = groupIndex >= 0 ? (CoreRT.IndexOf(value, decimalSeparator != '\0' ? decimalSeparator : nf.NumberDecimalSeparator[0], 0, valLen) >= 0 ? 4 : 3) : 0;
                    return true;
                }

                // The plain parse failed. The text is now tried as currency, unless this pass
                // already stripped a currency or percent symbol.
                if (!stripped || !(isCurrency | isPercentAlt | isPercent))
                {
                    // When the culture's currency symbol does not help, the culture with
                    // DefaultLcid is tried, provided the text contains that culture's currency
                    // symbol. enCulture stays null when the culture's own symbol worked.
                    if (!double.TryParse(value, numberStyles | NumberStyles.AllowCurrencySymbol, nf, out val) || double.TryParse(value, numberStyles, nf, out _))
                    {
                        if (culture.LCID == DefaultLcid)
                            goto parseScientific;
                        enCulture = CultureInfo.GetCultureInfo(DefaultLcid);
                        if (!value.Contains(enCulture.NumberFormat.CurrencySymbol) || !double.TryParse(value, numberStyles | NumberStyles.AllowCurrencySymbol, enCulture, out val))
                            goto parseScientific;
                    }

                    var currSymbol = enCulture == null ? nf.CurrencySymbol : enCulture.NumberFormat.CurrencySymbol;
                    index = value.IndexOf(currSymbol);
                    // A currency symbol that ends the text is not accepted as a number, so such
                    // input is kept as text.
                    if (index != -1 && index + currSymbol.Length == value.Length)
                    {
                        primitiveValue.SetValue(origValue);
                        goto done;
                    }

                    // A minus already stripped plus a negative parsed value means two signs, so
                    // the input stays text.
                    if (isNegative && val < 0d)
                    {
                        primitiveValue.SetValue(origValue);
                        goto done;
                    }
                    primitiveValue.SetValue(val);

                    // Currency ids: 8 or 6 for the culture's own symbol, and 26 or 24 when the
                    // DefaultLcid culture parsed it. The larger id of each pair is chosen when
                    // there is a fraction or a '.'.
                    if (val != Math.Floor(val) || CoreRT.IndexOf(value, '.', 0, value.Length) >= 0)
                    {
                        builtInNumFmt = enCulture == null ? 8 : 26;
                    }
                    else
                    {
                        builtInNumFmt = enCulture == null ? 6 : 24;
                    }

                    return true;
                }

            // IsScientificNotation guards the exponent parse. For example, "1.5E3" becomes 1500
            // with id 11, after applying any stripped minus or percent.
            parseScientific:
                if (IsScientificNotation(value) && double.TryParse(value, numberStyles | NumberStyles.AllowExponent, culture, out val))
                {
                    if (isNegative)
                    {
                        if (val < 0d)
                        {
                            primitiveValue.SetValue(origValue);
                            goto done;
                        }
                        val = -val;
                    }
                    if (isPercentAlt || isPercent)
                    {
                        val *= .01;
                    }
                    primitiveValue.SetValue(val);
                    builtInNumFmt = 11;
                    return true;
                }
                if (fmt == null)
                {
                    var fmtNum = worksheet.GetNumberFormat(row, column);
                    fmt = fmtNum.GetFormatterInternal(worksheet._workbook._styles._workbookStyleStorage._numberFormats, culture, worksheet._workbookSet.LanguagePackage, NumberFormatConvertMode.Current);
                }
                // numberFraction is true when there is no worksheet or the cell's format shows no
                // fraction. It is passed to TryParseFraction and also decides how a fraction
                // without an integer part is treated.
                var numberFraction = worksheet == null || !fmt.ContainsFraction();
                ulong intPart, denominator, numerator;
                bool fractionMinus;
                // The culture's own group separator and the first character of its currency symbol
                // are passed here, not the override separators used above.
                if (GrapeCity.CalcEngine.EvaluationContext.TryParseFraction(value, culture.NumberFormat.NumberGroupSeparator[0], culture.NumberFormat.CurrencySymbol[0], numberFraction, out intPart, out denominator, out numerator, out fractionMinus))
                {
                    // A stripped minus combined with a minus inside the fraction means two signs,
                    // so the input is text. Otherwise the stripped minus becomes the fraction's
                    // sign.
                    if (isNegative)
                    {
                        if (fractionMinus)
                        {
                            primitiveValue.SetValue(origValue);
                            goto done;
                        }
                        fractionMinus = true;
                    }
                    // A percent fraction is scaled by ±0.01 and gets id 10. For example, integer
                    // part 1 with 1/2 gives 1.5 × 0.01 = 0.015. An intPart of ulong.MaxValue keeps
                    // such input as text.
                    if (isPercentAlt || isPercent)
                    {
                        if (intPart == ulong.MaxValue)
                        {
                            primitiveValue.SetValue(origValue);
                            goto done;
                        }

                        val = (intPart + (double)numerator / denominator) * (fractionMinus ? -0.01 : 0.01);
                        if (fmt.IsFormattedAsText(val))
                        {
                            primitiveValue.SetValue(origValue);
                            goto done;
                        }
                        primitiveValue.SetValue(val);
                        builtInNumFmt = 10;
                        return true;
                    }
                    // When numberFraction is set and intPart is ulong.MaxValue, an unsigned value
                    // such as "1/2" is not stored as a fraction. It goes to stripSymbols and may
                    // then parse as a date.
                    if (numberFraction && intPart == ulong.MaxValue)
                    {
                        if (!fractionMinus)
                        {
                            goto stripSymbols;
                        }
                        primitiveValue.SetValue(origValue);
                        goto done;
                    }
                    // ulong.MaxValue is otherwise read as an integer part of zero.
                    if (intPart == ulong.MaxValue)
                        intPart = 0;
                    val = intPart + (double)numerator / denominator;
                    if (fractionMinus)
                        val = -val;
                    if (fmt.IsFormattedAsText(val))
                    {
                        primitiveValue.SetValue(origValue);
                        goto done;
                    }
                    primitiveValue.SetValue(val);
                    // note : Frac2 [Excel2010] は denominator <= 99 でないと ##? / ?? にならない。
                    int digit = 1;
                    // Counts the denominator's decimal digits. A denominator of 4 gives one digit
                    // and id 12, while 16 or 128 give id 13.
                    while (denominator >= 10)
                    {
                        denominator = denominator / 10;
                        digit++;
                    }
                    builtInNumFmt = digit <= 1 ? 12 : 13;
                    return true;
                }

            // Removes percent, parentheses, sign and currency in that order. Each TryStrip
            // returning true means malformed input, and finding a symbol already recorded by an
            // earlier pass means a duplicate. Either way the input stays text. Because value
            // shrinks on every pass that strips something, the retry loop ends.
            stripSymbols:
                stripped = false;
                bool percent, percentAlt, negative, signed, currency;
                if (TryStripPercent(ref value, ref valLen, ref valIndexLast, out percent, out percentAlt) || (isPercent | isPercentAlt) && (percent | percentAlt))
                {
                    primitiveValue.SetValue(origValue);
                    goto done;
                }
                if (percent)
                {
                    isPercent = true;
                    stripped = true;
                }
                if (percentAlt)
                {
                    isPercentAlt = true;
                    stripped = true;
                }
                if (TryStripParentheses(ref value, ref valLen, ref valIndexLast, out negative) || isNegative & negative)
                {
                    primitiveValue.SetValue(origValue);
                    goto done;
                }
                if (negative)
                {
                    isNegative = true;
                    stripped = true;
                }
                if (TryStripNumberSign(ref value, ref valLen, ref valIndexLast, culture, trailingMinusNumbers, out negative, out signed) || isNegative & negative)
                {
                    primitiveValue.SetValue(origValue);
                    goto done;
                }
                if (negative)
                {
                    isNegative = true;
                    stripped = true;
                }
                else if (signed)
                {
                    stripped = true;
                }
                if (TryStripCurrencySymbol(ref value, ref valLen, ref valIndexLast, culture, out currency) || isCurrency & currency)
                {
                    primitiveValue.SetValue(origValue);
                    goto done;
                }
                if (currency)
                {
                    isCurrency = true;
                    stripped = true;
                }
                // Something was removed, so the shorter value is parsed again from isANumber.
                if (stripped)
                {
                    goto isANumber;
                }
                // Symbols were stripped on an earlier pass, but nothing more came off and no
                // number was found. The input is kept as text rather than read as a date.
                if (isNegative || isPercent || isPercentAlt || isCurrency)
                {
                    primitiveValue.SetValue(origValue);
                    goto done;
                }
                // Tries "minutes:seconds.fraction". Digits after the last '.' become milliseconds.
                // A non-digit there, or too many digits, sends the text to date-time parsing
                // instead.
                index = CoreRT.LastIndexOf(value, '.', valIndexLast, valIndexLast);
                if (index != -1 && index != valIndexLast)
                {
                    uint milliseconds = 0;
                    for (int i = index + 1; i <= valIndexLast; i++)
                    {
                        uint digitValue = (uint)(value[i] - '0');
                        if (digitValue > 9)
                            goto parseDateTime;
                        milliseconds = milliseconds * 10 + digitValue;
                        if (milliseconds > 214748363)
                            goto parseDateTime;
                    }
                    // The fraction is scaled up while times 10 stays below 1000. ".5" becomes 5,
                    // then 50, then 500 ms. ".25" becomes 250, and ".123" stays 123.
                    if (milliseconds != 0)
                    {
                        while (milliseconds * 10 < 1000)
                        {
                            milliseconds *= 10;
                        }
                    }
                    // Spaces before the '.' are skipped. The seconds must be one or two digits
                    // after the last colon and below 60.
                    int timeEnd = index;
                    while (timeEnd > 0 && CoreRT.IsWhiteSpace(value[timeEnd - 1]))
                    {
                        timeEnd--;
                    }
                    if (timeEnd != 0)
                    {
                        int endOffset = timeEnd - 1;
                        index = CoreRT.LastIndexOf(value, ':', endOffset, timeEnd);
                        if (index != -1 && index != endOffset)
                        {
                            int seconds = endOffset - index;
                            if (seconds <= 2 && int.TryParse(value.Substring(index + 1, seconds), out seconds) && seconds < 60)
                            {
                                int colonIndex = CoreRT.LastIndexOf(value, ':', index - 1, endOffset - index);
                                int minutes;
                                // Only a single colon is allowed, and the part before it must be
                                // an integer. For example, "12:34.5" becomes 12 minutes, 34
                                // seconds and 500 ms, stored as a day fraction with id 47.
                                if (colonIndex == -1 && int.TryParse(value.Substring(0, index), out minutes))
                                {
                                    primitiveValue.SetValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(new TimeSpan(0, 0, minutes, seconds, (int)milliseconds)));
                                    builtInNumFmt = 47;
                                    return true;
                                }
                            }
                        }
                    }
                }
            // Text containing a line feed is never read as a date.
            parseDateTime:
                if (value.IndexOf('\n') >= 0)
                {
                    primitiveValue.SetValue(origValue);
                }
                else
                {
                    bool isDateTime = false;
                    // Finds the last date separator, falling back to '-' or '/', and then a second
                    // one. With only one date separator but a time separator present, as in "1/2
                    // 3:04", the custom parser TryParseDateTimeText is used.
                    var dateSeparator = culture.DateTimeFormat.DateSeparator;
                    var timeSeparator = culture.DateTimeFormat.TimeSeparator;
                    char separator = dateSeparator[0];
                    index = value.LastIndexOf(separator);
                    if (index < 0)
                    {
                        if (separator == '/')
                        {
                            index = value.LastIndexOf('-');
                        }
                        else
                        {
                            index = value.LastIndexOf('/');
                        }
                    }
                    if (index > 0)
                    {
                        int otherIndex = value.LastIndexOf(separator, index - 1);
                        if (otherIndex < 0)
                        {
                            if (separator == '/')
                            {
                                otherIndex = value.LastIndexOf('-', index - 1);
                                if (otherIndex < 0 && index + 1 < valLen)
                                {
                                    otherIndex = value.IndexOf('-', index + 1);
                                }
                            }
                            else
                            {
                                otherIndex = value.LastIndexOf('/', index - 1);
                                if (otherIndex < 0 && index + 1 < valLen)
                                {
                                    otherIndex = value.IndexOf('/', index + 1);
                                }
                            }
                        }
                        if (otherIndex < 0)
                        {
                            separator = timeSeparator[0];
                            if (value.LastIndexOf(separator) > 0 || (separator != ':' && value.LastIndexOf(':') > 0))
                            {
                                isDateTime = true;
                            }
                        }
                    }

                    var time = TimeSpan.MinValue;
                    var date = DateTime.MinValue;
                    bool hasFractionalSeconds = false;
                    bool isSystemParsed = false;
                    // a1Ref only receives the reference that TryParseA1Reference parses, so the
                    // system date parse can be overruled.
                    var a1Ref = default(GrapeCity.CalcEngine.RangeReference);
                    if (isDateTime)
                    {
                        isSystemParsed = false;
                        isDateTime = TryParseDateTimeText(worksheet, ref value, ref valLen, ref valIndexLast, out date, out time, culture, ref hasFractionalSeconds);
                    }
                    else
                    {
                        // DateTime.TryParse uses the current culture. A letter-led result that
                        // TryParseA1Reference also accepts as a cell reference is discarded, and
                        // TryParseDateTimeText is tried instead.
                        isSystemParsed = DateTime.TryParse(value, out date);
                        if (isSystemParsed && char.IsLetter(value[0]) && GrapeCity.CalcEngine.FormulaEngine.TryParseA1Reference(value, 0, 0, ref a1Ref))
                        {
                            isSystemParsed = false;
                        }
                        if (isSystemParsed)
                        {
                            isDateTime = true;
                        }
                        else
                        {
                            isDateTime = TryParseDateTimeText(worksheet, ref value, ref valLen, ref valIndexLast, out date, out time, culture, ref hasFractionalSeconds);
                        }
                    }

                    if (isDateTime)
                    {
                        // TimeSpan.MinValue means the parse produced a date, possibly with a time.
                        // Otherwise only a time span was produced, which is handled in the else
                        // branch.
                        if (time == TimeSpan.MinValue)
                        {
                            bool workbookDate1904 = worksheet._workbook._date1904;
                            double dateToNumber = GrapeCity.CalcEngine.CalcHelper.ToNumber(date, workbookDate1904, worksheet.LotusCompatible);
                            // The date is converted to a serial number using the workbook's 1904
                            // setting and LotusCompatible. A system-parsed date whose serial is
                            // below 1.0 is stored as the DateTime itself.
                            if (isSystemParsed && dateToNumber < 1.0)
                            {
                                primitiveValue.SetValue(date);
                            }
                            else
                            {
                                primitiveValue.SetValue(dateToNumber);
                            }
                            if (!isSystemParsed)
                            {
                                // TryParseDateTimeText takes value by ref and may change it, so
                                // the lengths are refreshed before the text is inspected.
                                valIndexLast = (valLen = value.Length) - 1;
                            }
                            // Any ticks within the day mean the parsed date has a time part.
                            bool hasTime = (date.Ticks % TimeSpan.TicksPerDay) != 0L;
                            bool hasDate = false;
                            bool hasAmPm;
                            bool hasDay = true;
                            bool hasMonthName = false;
                            bool hasYear = false;
                            bool hasKanji = false;
                            var dateTimeFormat = culture.DateTimeFormat;
                            bool hasSeconds;
                            // The flags below only decide the format id. hasDate marks a date
                            // separator, hasYear a second separator (or an inferred year),
                            // hasMonthName a letter next to the separator or at the start, and
                            // hasDay is cleared for year-month forms.
                            if (dateSeparator[0] == '/')
                            {
                                index = value.IndexOf('/');
                                if (hasDate = index != -1)
                                {
                                    index++;
                                    if ((hasYear = index < valLen) && value.IndexOf('/', index, valLen - index) == -1 && value.IndexOf('-') == -1)
                                    {
                                        hasYear = false;
                                    }
                                    if (hasYear)
                                    {
                                        if ((index < valLen && char.IsLetter(value[index])) || char.IsLetter(value[0]))
                                        {
                                            hasMonthName = true;
                                        }
                                    }
                                    else if (isSystemParsed)
                                    {
                                        int part;
                                        // For a system-parsed single-separator date whose leading
                                        // number is above 12, the text is read as a year and
                                        // month. For example, if "2020/1" parsed, it gets hasYear,
                                        // loses hasDay and ends with id 17.
                                        if ((index >= 1 && int.TryParse(value.Substring(index), out part) && part > 12 && char.IsDigit(value[index - 1])) || (index > 2 && int.TryParse(value.Substring(0, index - 1), out part) && part > 12))
                                        {
                                            hasYear = true;
                                            hasDay = false;
                                        }
                                        else if ((index < valLen && char.IsLetter(value[index])) || char.IsLetter(value[0]))
                                        {
                                            hasMonthName = true;
                                        }
                                    }
                                    else
                                    {
                                        // A single '/' date that did not come from
                                        // DateTime.TryParse is flagged as year and month name
                                        // without day.
                                        hasYear = true;
                                        hasMonthName = true;
                                        hasDay = false;
                                    }
                                }
                            }
                            else
                            {
                                // For cultures whose date separator is not '/', the culture's
                                // separator is searched without case. The same single-separator
                                // rule is applied. '/' is also tried unless it is the time
                                // separator.
                                index = value.IndexOf(dateSeparator, StringComparison.OrdinalIgnoreCase);
                                if (hasDate = index != -1)
                                {
                                    index++;
                                    hasYear = index < valLen && value.IndexOf(dateSeparator, index, valLen - index, StringComparison.OrdinalIgnoreCase) != -1;
                                    if (!hasYear && !isSystemParsed)
                                    {
                                        hasYear = true;
                                        hasMonthName = true;
                                        hasDay = false;
                                    }
                                    else if ((index < valLen && char.IsLetter(value[index])) || char.IsLetter(value[0]))
                                    {
                                        hasMonthName = true;
                                    }
                                }
                                else if (timeSeparator != "/")
                                {
                                    index = value.IndexOf('/');
                                    if (hasDate = index != -1)
                                    {
                                        index++;
                                        if ((hasYear = index < valLen) && value.IndexOf('/', index, valLen - index) == -1 && value.IndexOf('-') == -1)
                                        {
                                            hasYear = false;
                                        }
                                        if (!hasYear && !isSystemParsed)
                                        {
                                            hasYear = true;
                                            hasMonthName = true;
                                            hasDay = false;
                                        }
                                        else if ((index < valLen && char.IsLetter(value[index])) || char.IsLetter(value[0]))
                                        {
                                            hasMonthName = true;
                                        }
                                    }
                                }
                            }
                            // Dashes are checked last, unless '-' is the time separator.
                            // "Jan-2020" (letter first, no day, more than two characters after the
                            // dash) is read as month and year without day.
                            if (!hasDate && timeSeparator != "-")
                            {
                                index = value.IndexOf('-');
                                if (hasDate = index != -1)
                                {
                                    index++;
                                    bool hasRest = index < valLen;
                                    if ((hasYear = hasRest) && value.IndexOf('-', index, valLen - index) == -1 && value.IndexOf('/') == -1)
                                    {
                                        hasYear = false;
                                    }
                                    if (!hasYear && !isSystemParsed)
                                    {
                                        hasYear = true;
                                        hasMonthName = true;
                                        hasDay = false;
                                    }
                                    else if (index < valLen && char.IsLetter(value[index]))
                                    {
                                        hasMonthName = true;
                                    }
                                    else if (char.IsLetter(value[0]))
                                    {
                                        hasMonthName = true;
                                        if (hasRest && hasDay && !hasYear && (valLen - index) > 2)
                                        {
                                            hasYear = true;
                                            hasDay = false;
                                        }
                                    }
                                }
                            }
                            hasSeconds = false;
                            // When the date has a time part and no date was found in the text, the
                            // text is checked for AM/PM and seconds. With a date present, no AM/PM
                            // check is made.
                            if (hasTime)
                            {
                                if (hasDate)
                                {
                                    hasAmPm = false;
                                }
                                else
                                {
                                    string amDesignator = dateTimeFormat.AMDesignator;
                                    string pmDesignator = dateTimeFormat.PMDesignator;
                                    // Culture designators are tried first, then "AM" and "PM"
                                    // once. The loop stops as soon as either is found, or when the
                                    // designators already were "AM" and "PM". Empty designators
                                    // are skipped.
                                    while (true)
                                    {
                                        hasAmPm = (!string.IsNullOrEmpty(amDesignator) && value.IndexOf(amDesignator, StringComparison.OrdinalIgnoreCase) != -1) ||
                                                  (!string.IsNullOrEmpty(pmDesignator) && value.IndexOf(pmDesignator, StringComparison.OrdinalIgnoreCase) != -1);
                                        if (hasAmPm || (string.Equals(amDesignator, "AM", StringComparison.OrdinalIgnoreCase) &&
                                                        string.Equals(pmDesignator, "PM", StringComparison.OrdinalIgnoreCase)))
                                        {
                                            break;
                                        }
                                        amDesignator = "AM";
                                        pmDesignator = "PM";
                                    }
                                    // A time separator other than ':' is searched first. A second
                                    // one after it means seconds are present.
                                    if (timeSeparator != ":")
                                    {
                                        index = value.IndexOf(timeSeparator, StringComparison.OrdinalIgnoreCase);
                                        if (hasTime = index != -1)
                                        {
                                            index++;
                                            hasSeconds = index < valLen && value.IndexOf(timeSeparator, index, valLen - index) != -1;
                                            goto chooseFormat;
                                        }
                                        if (dateSeparator == ":")
                                        {
                                            goto chooseFormat;
                                        }
                                    }
                                    // A colon also marks time, and a time separator after the
                                    // first colon marks seconds.
                                    index = value.IndexOf(':');
                                    if (index != -1)
                                    {
                                        index++;
                                        hasSeconds = index < valLen && value.IndexOf(timeSeparator, index, valLen - index) != -1;
                                    }
                                }
                            }
                            else
                            {
                                // The parsed date had no time part, so AM/PM or a time separator
                                // in the text is what marks the input as a time.
                                string amDesignator = dateTimeFormat.AMDesignator;
                                string pmDesignator = dateTimeFormat.PMDesignator;
                                while (true)
                                {
                                    hasAmPm = (!string.IsNullOrEmpty(amDesignator) && value.IndexOf(amDesignator, StringComparison.OrdinalIgnoreCase) != -1) ||
                                              (!string.IsNullOrEmpty(pmDesignator) && value.IndexOf(pmDesignator, StringComparison.OrdinalIgnoreCase) != -1);
                                    if (hasAmPm || (string.Equals(amDesignator, "AM", StringComparison.OrdinalIgnoreCase) &&
                                                    string.Equals(pmDesignator, "PM", StringComparison.OrdinalIgnoreCase)))
                                    {
                                        break;
                                    }
                                    amDesignator = "AM";
                                    pmDesignator = "PM";
                                }
                                if (hasAmPm)
                                {
                                    hasTime = true;
                                }
                                else
                                {
                                    if (timeSeparator != ":")
                                    {
                                        index = value.IndexOf(timeSeparator, StringComparison.OrdinalIgnoreCase);
                                        if (hasTime = index != -1)
                                        {
                                            index++;
                                            hasSeconds = index < valLen && value.IndexOf(timeSeparator, index, valLen - index) != -1;
                                            goto chooseFormat;
                                        }
                                        if (dateSeparator == ":")
                                        {
                                            goto chooseFormat;
                                        }
                                    }
                                    index = value.IndexOf(':');
                                    if (hasTime = index != -1)
                                    {
                                        index++;
                                        hasSeconds = index < valLen && value.IndexOf(timeSeparator, index, valLen - index) != -1;
                                    }
                                }
                            }
                            // No separator was seen. Any letter makes the input a month-name date,
                            // except that in Japanese cultures the kanji characters here set the
                            // year, date, day, time and seconds flags. Text with no letters at all
                            // stays text.
                            if (!hasTime && !hasDate)
                            {
                                bool found = false;
                                for (var i = 0; i < valLen; i++)
                                {
                                    char c = value[i];
                                    if (char.IsLetter(c))
                                    {
                                        if (isJapan)
                                        {
                                            switch (c)
                                            {
                                                case '年':
                                                    if (!hasKanji)
                                                        hasDay = false;
                                                    hasYear = hasDate = hasKanji = found = true;
                                                    continue;
                                                case '月':
                                                    hasDate = hasKanji = found = true;
                                                    continue;
                                                case '日':
                                                    hasDate = hasDay = hasKanji = found = true;
                                                    continue;
                                                case '時':
                                                case '分':
                                                    hasTime = hasKanji = found = true;
                                                    continue;
                                                case '秒':
                                                    hasSeconds = hasTime = hasKanji = found = true;
                                                    continue;
                                            }
                                        }
                                        hasDate = true;
                                        hasMonthName = true;
                                        goto kindFound;
                                    }
                                }
                                if (!found)
                                {
                                    primitiveValue.SetValue(origValue);
                                    goto done;
                                }
                            }
                        // Without a date part only the time of day is stored. For example, "13:45"
                        // becomes 13.75 / 24 ≈ 0.5729 and, with no AM/PM and no seconds, gets id
                        // 20.
                        kindFound:
                            if (!hasDate)
                            {
                                primitiveValue.SetValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(date.TimeOfDay));
                            }
                            // Fractional seconds detected by TryParseDateTimeText give id 47 right
                            // away.
                            if (hasFractionalSeconds)
                            {
                                builtInNumFmt = 47;
                                return true;
                            }
                        // Date ids: with time, 47 if there are milliseconds or a '.', otherwise
                        // 22. With year and day, 15 for a month name, 31 for kanji, otherwise 14.
                        // With year and no day, 55 or 17. With no year, 56 for Japanese without a
                        // month name, otherwise 16.
                        chooseFormat:
                            if (hasDate)
                            {
                                if (hasTime)
                                {
                                    builtInNumFmt = date.Millisecond != 0 || CoreRT.LastIndexOf(value, '.', valIndexLast, valLen) >= 0 ? 47 : 22;
                                }
                                else if (hasYear)
                                {
                                    if (hasDay)
                                    {
                                        builtInNumFmt = hasMonthName ? 15 : (hasKanji ? 31 : 14);
                                    }
                                    else
                                    {
                                        builtInNumFmt = hasKanji ? 55 : 17;
                                    }
                                }
                                else
                                {
                                    builtInNumFmt = isJapan && !hasMonthName ? 56 : 16;
                                }
                            }
                            else
                            {
                                // Time-only ids: a '.' or milliseconds selects 47. Otherwise AM/PM
                                // gives 19 or 18 depending on seconds, and 24-hour text gives 21
                                // or 20, or 33 or 32 when kanji were found.
                                if (!hasFractionalSeconds && (date.Millisecond != 0 || CoreRT.LastIndexOf(value, '.', valIndexLast, valLen) >= 0))
                                {
                                    hasFractionalSeconds = true;
                                }
                                if (hasAmPm)
                                {
                                    builtInNumFmt = hasSeconds ? (hasFractionalSeconds ? 47 : 19) : 18;
                                }
                                else
                                {
                                    builtInNumFmt = hasSeconds ? (hasFractionalSeconds ? 47 : (hasKanji ? 33 : 21)) : (hasKanji ? 32 : 20);
                                }
                            }
                            return true;
                        }
                        else
                        {
                            // TryParseDateTimeText returned a time span rather than a date, and it
                            // is stored as a day fraction with id 46.
                            primitiveValue.SetValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(time));
                            builtInNumFmt = 46;
                            return true;
                        }
                    }
                    else
                    {
                        // Nothing date-like was found. The English and Japanese packages are
                        // replaced by null, so only bool.TryParse and the null package are used
                        // for booleans and error names.
                        LanguagePackage languagePackage = worksheet._workbookSet.LanguagePackage;
                        if (ReferenceEquals(languagePackage, LanguagePackage.English) || languagePackage.IsJapanese)
                        {
                            languagePackage = null;
                        }
                        bool flag;
                        if (bool.TryParse(value, out flag) || ((languagePackage != null) && ((GrapeCity.CalcEngine._ICalcEngineLanguagePackage)languagePackage).TryGetBoolean(value, out flag)))
                        {
                            primitiveValue.SetValue(flag);
                            builtInNumFmt = 0;
                        }
                        else
                        {
                            GrapeCity.CalcEngine.CalcError calcError;
                            // Error names are stored as a CalcError value. Anything that is
                            // neither a boolean nor an error stays as the original text.
                            if ((calcError = GrapeCity.CalcEngine.FormulaEngine.ParseCalcError(value, languagePackage)) != GrapeCity.CalcEngine.CalcError.None)
                            {
                                primitiveValue.SetValue(calcError);
                            }
                            else
                            {
                                primitiveValue.SetValue(origValue);
                            }
                        }
                    }
                }
            }

        // Shared exit for the text, boolean, error and stored-as-is paths, which carry no
        // suggested format.
        done:
            builtInNumFmt = 0;
            return true;
        }

        // char.IsAsciiDigit of newer frameworks: '0' to '9' only.
        private static bool IsAsciiDigit(char c) => c >= '0' && c <= '9';

        #endregion
    }
}
