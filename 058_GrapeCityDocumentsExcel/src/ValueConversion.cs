/*
 * Converts calculation values between numbers, text, logical values and errors. It also splits
 * criteria text such as ">=10" or "a*" into a comparison operator plus a number, bool, error,
 * string or Regex. Text-to-number work goes through TryParseNumber, which uses per-thread parser
 * instances. Most conversions share one error rule: a ref CalcError is written only while it still
 * equals CalcError.None, so the first failure in a chain of calls is the one kept, and the method
 * returns a neutral 0, empty string or false instead. The array helpers copy two-dimensional
 * arrays into a CellMatrix wrapped by a CalcRange, or read a reference back into a CellMatrix.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
namespace GrapeCity.Documents.Excel
{
    internal static class ValueConversion
    {
        /// <summary>
        /// Each thread gets its own parser instance. The fields have no initializer because a
        /// ThreadStatic initializer would run only on the first thread, so the properties below
        /// create the instance lazily, once per thread.
        /// </summary>
        [ThreadStatic]
        private static NumberParser numberParser;
        [ThreadStatic]
        private static DateTimeParser dateTimeParser;
        private static NumberParser NumberParser => numberParser ?? (numberParser = new NumberParser());
        private static DateTimeParser DateParser => dateTimeParser ?? (dateTimeParser = new DateTimeParser());

        // <summary>
        // 使用關係表達式解析要比較的值，並驗證該值，以判斷其格式和類型。
        // </summary>
        // <param name="stack">運算操作堆疊。</param>
        // <param name="textNode">包含相關字串之表達式的關係運算元。</param>
        // <param name="comparisonOp">在比較中使用的關係運算子。<paramref name="evaluatedCriteria" />。</param>
        // <param name="evaluatedCriteria">表達式值，正規表示式或不區分大小寫文數字的值。</param>
        // <param name="escapeRegexString">如果為 <c>true</c>，則將萬用字元轉換為正規表示式，如果 <c>false</c>，則保留原始字串。</param>
        public static void ParseCriteria(CalcSettings stack, CalcValue textNode, out CompareOp comparisonOp, out object evaluatedCriteria, InvariantFormats settings,
            bool escapeRegexString = true)
        {
            ParseCriteriaCore(stack, textNode, out comparisonOp, out evaluatedCriteria, settings, escapeRegexString);
        }

        // <summary>
        // 使用關係表達式解析要比較的值，並驗證該值，以判斷其格式和類型。
        // </summary>
        // <param name="stack">運算操作堆疊。</param>
        // <param name="textNode">包含相關字串之表達式的關係運算元。</param>
        // <param name="comparisonOp">在比較中使用的關係運算子。<paramref name="evaluatedCriteria" />。</param>
        // <param name="evaluatedCriteria">表達式值，正規表示式或不區分大小寫文數字的值。</param>
        // <param name="escapeRegexString">如果為 <c>true</c>，則將萬用字元轉換為正規表示式，如果 <c>false</c>，則保留原始字串。</param>
        private static void ParseCriteriaCore(CalcSettings stack, CalcValue textNode, out CompareOp comparisonOp, out object evaluatedCriteria, InvariantFormats settings, bool escapeRegexString)
        {
            // EqualsTo is the result when the value is not text or has no operator prefix.
            comparisonOp = CompareOp.EqualsTo;

            // check for numeric criteria
            if (textNode.Type != ValueKind2.Text)
            {
                // A non-text value is used as it is; a null result is treated as the number 0.
                evaluatedCriteria = textNode.ToObject(stack);
                if (evaluatedCriteria == null)
                {
                    evaluatedCriteria = 0d;
                }
                return;
            }

            evaluatedCriteria = null;

            int length = 0;

            // check for comparison operators
            string element = textNode.GetText(stack);

            // Null or empty text becomes an empty-string criterion compared with EqualsTo.
            if (string.IsNullOrEmpty(element))
            {
                evaluatedCriteria = string.Empty;
                return;
            }

            // Recognises the prefixes =, <, <=, <>, > and >=, checking the two-character forms
            // only when a second character exists. length records how much to strip. Example:
            // ">=10" gives GreaterThanOrEqualsTo with remainder "10". After '=' no second
            // character is examined, so "=<5" gives EqualsTo with remainder "<5".
            char oper = element[0];
            if (oper == '=')
            {
                comparisonOp = CompareOp.EqualsTo;
                length = 1;
            }
            else if (oper == '<')
            {
                comparisonOp = CompareOp.LessThan;
                length = 1;
                if (element.Length > 1)
                {
                    oper = element[1];
                    if (oper == '=')
                    {
                        comparisonOp = CompareOp.LessThanOrEqualsTo;
                        length = 2;
                    }
                    else if (oper == '>')
                    {
                        comparisonOp = CompareOp.NotEqualsTo;
                        length = 2;
                    }
                }
            }
            else if (oper == '>')
            {
                comparisonOp = CompareOp.GreaterThan;
                length = 1;
                if (element.Length > 1)
                {
                    oper = element[1];
                    if (oper == '=')
                    {
                        comparisonOp = CompareOp.GreaterThanOrEqualsTo;
                        length = 2;
                    }
                }
            }

            if (length > 0)
            {
                element = element.Substring(length);
            }

            double doubleValue;
            // The remainder is tried as a number, then as a bool, then as error text. The first
            // match becomes the criterion, so text that parses as a number never reaches the bool
            // or wildcard handling.
            if (TryParseNumber(element, out doubleValue, settings))
            {
                evaluatedCriteria = doubleValue;
                return;
            }

            bool boolValue;
            // bool.TryParse ignores case and surrounding whitespace, so "true" and " FALSE " both
            // match.
            if (bool.TryParse(element, out boolValue))
            {
                evaluatedCriteria = boolValue;
                return;
            }

            CalcError error;
            if (CalcErrorHelpers.TryParseErrorText(element, out error))
            {
                evaluatedCriteria = error;
                return;
            }

            // If greater, less or not equal then no support for wildcard chars
            if (comparisonOp == CompareOp.EqualsTo || comparisonOp == CompareOp.NotEqualsTo)
            {
                if (escapeRegexString)
                {
                    // Text containing ? or * becomes an anchored, case-insensitive Regex. Text
                    // without them comes back unchanged and falls through to the plain string
                    // below. Example: "=ab*" gives the pattern ^ab((.|\n)*)$.
                    var pattern = WildcardToRegex(element); // replace wildcard chars with regex
                    if (pattern != element)
                    {
                        evaluatedCriteria = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                        return;
                    }
                }
                else
                {
                    evaluatedCriteria = element;
                }
            }

            // Every remaining case becomes a plain string, including ordered comparisons that
            // contain wildcard characters, so "<a*" compares against the literal "a*".
            evaluatedCriteria = element;
        }

        // https://support.microsoft.com/en-us/office/search-criteria-in-database-functions-e6978b0c-feea-4ac7-886a-c44f16cf3c43
        public static string WildcardToRegex(string see)
        {
            // Null, empty or wildcard-free input is returned as it is, so a caller can tell
            // whether a conversion happened by comparing the result with its input.
            if (string.IsNullOrEmpty(see))
            {
                return see;
            }

            // if does not contain wildcard chars there is no need to convert to reg
            if (!see.Contains('?') && !see.Contains('*'))
            {
                return see;
            }

            // The backslash must be escaped before the other metacharacters, otherwise the
            // backslashes added for them would be doubled. '*' and '?' are not escaped here
            // because they are converted below.
            StringBuilder _oValue = new StringBuilder(see);

            // escape all regex elements
            _oValue.Replace("\\", "\\\\");
            _oValue.Replace("^", "\\^");
            _oValue.Replace("$", "\\$");
            _oValue.Replace("(", "\\(");
            _oValue.Replace(")", "\\)");
            _oValue.Replace("[", "\\[");
            _oValue.Replace("]", "\\]");
            _oValue.Replace("{", "\\{");
            _oValue.Replace("}", "\\}");
            _oValue.Replace(".", "\\."); // Point is otherwise an any regex
            _oValue.Replace("+", "\\+");
            _oValue.Replace("|", "\\|");
            // Tilde-escaped wildcards are replaced by marker strings so the wildcard replacements
            // cannot touch them. The markers are inserted after braces were escaped, so their
            // braces stay intact until the markers are swapped back into the literals \? and \*.
            _oValue.Replace("~?", "{113E2532-EAF5-444c-A5CB-3D7446971C4D}");
            _oValue.Replace("~*", "{E21523B3-0F1F-458f-B547-23D25713D0EC}");

            // replace wildcard chars with regex
            _oValue.Replace("?", ".");
            // ? matches one character other than a newline, while * matches any run of characters
            // including newlines. Example: "a~*b?" becomes ^a\*b.$.
            _oValue.Replace("*", "((.|\\n)*)");
            _oValue.Replace("{113E2532-EAF5-444c-A5CB-3D7446971C4D}", "\\?");
            _oValue.Replace("{E21523B3-0F1F-458f-B547-23D25713D0EC}", "\\*");

            // The anchors make the pattern match the whole text, not a substring.
            return "^" + _oValue + "$";
        }

        public static string WildcardToSearchPattern(string see)
        {
            if (string.IsNullOrEmpty(see))
            {
                return see;
            }

            // if does not contain wildcard chars there is no need to convert to reg
            if (!see.Contains('?') && !see.Contains('*') && !see.Contains('~'))
            {
                return see;
            }

            // Regex.Escape turns * and ? into \* and \? and leaves ~ alone, so the tilde forms
            // appear as ~\? and ~\* and are replaced by markers before the wildcard conversion.
            StringBuilder _oValue = new StringBuilder(Regex.Escape(see));

            _oValue.Replace("~\\?", "{113E2532-EAF5-444c-A5CB-3D7446971C4D}");
            _oValue.Replace("~\\*", "{E21523B3-0F1F-458f-B547-23D25713D0EC}");

            // if does not contain wildcard chars there is no need to convert to reg
            if (!see.Contains('?') && !see.Contains('*'))
            {
                return see;
            }

            // replace wildcard chars with regex
            _oValue.Replace("\\?", ".");
            // Unlike WildcardToRegex, * becomes the lazy group (.*?) and no anchors are added, so
            // the pattern can match anywhere in the text. Example: "a*b~?" becomes a(.*?)b\?.
            _oValue.Replace("\\*", "(.*?)");
            _oValue.Replace("{113E2532-EAF5-444c-A5CB-3D7446971C4D}", "\\?");
            _oValue.Replace("{E21523B3-0F1F-458f-B547-23D25713D0EC}", "\\*");

            return _oValue.ToString();
        }

        // <summary>
        // 在特定的計算情境之下，將運算常數轉換為雙精度浮點數字值。
        // </summary>
        // <param name="input">輸入值。</param>
        // <param name="value">計算的輸出值。</param>
        // <returns>以雙倍值表示的 ,如果計算成功，則為 <c>true</c>。</returns>
        public static bool TryConvertToNumber(object input, out double value, InvariantFormats settings)
        {
            if (input is double || input is int || input is short || input is sbyte || input is long || input is uint ||
                input is ushort || input is byte || input is ulong || input is float || input is decimal)
            {
                value = Convert.ToDouble(input);
                return true;
            }

            if (input is string)
            {
                // Strings use the same text parsing as criteria values.
                return TryParseNumber(input as string, out value, settings);
            }

            if (input is bool)
            {
                // Logical values map to 1 and 0.
                value = ((bool)input) ? 1 : 0;
                return true;
            }

            if (input is DateTime)
            {
                // A DateTime becomes a serial day number through DateSerial. A TimeSpan becomes
                // fractional days, so 6 hours gives 0.25.
                value = DateSerial.DateTimeToSerialRounded((DateTime)input);
                return true;
            }

            if (input is TimeSpan)
            {
                value = ((TimeSpan)input).TotalDays;
                return true;
            }

            // Null matches none of the type tests, so it fails with value 0, as does any other
            // type, char included.
            value = 0;
            return false;
        }

        // <summary>
        // 將文數字參數轉換至雙精度浮點數字值。
        // </summary>
        // <param name="arg">要轉換為雙精度浮點數字值的值。</param>
        // <param name="symbol">可轉換的雙精值。</param>
        // <param name="error">錯誤碼，如果轉換成功則不變，如果失敗則 <see cref="CalcError.Value"/>。</param>
        // <returns>如果 <paramref name="arg" /> 可轉換至雙精值，則為 <c>true</c></returns>
        public static bool TryParseNumeric(ref CalcError error, string arg, out double symbol, InvariantFormats settings)
        {
            if (TryParseNumber(arg, out symbol, settings))
            {
                return true;
            }

            if (error == CalcError.None)
            {
                error = CalcError.Value;
            }

            return false;
        }

        // <summary>
        // 判斷輸入字串是否為有效的雙精度浮點數字值，若有則將其轉換。
        // </summary>
        // <param name="input">要轉換的輸入字串。</param>
        // <param name="value">轉換的輸出雙精度浮點數字值。</param>
        // <returns>如果計算成功，則為 <c>true</c>。</returns>
        public static bool TryParseNumber(string input, out double value, InvariantFormats settings)
        {
            string fmtExpected = null;

            // Width conversion runs before both parsers, so both see the same converted text.
            if (settings.cb)
            {
                input = TextSearch.ConvertWidth(input, MatchWidth.Narrow, settings);
            }

            // The date parser is consulted only if the number parser returns false, so text
            // accepted by both is read as a number.
            if (NumberParser.c(input, out value, out fmtExpected, settings))
            {
                return true;
            }

            if (DateParser.ParseText(input, out value, out fmtExpected, settings))
            {
                return true;
            }

            return false;
        }

        // <summary>
        // 剖析字串。
        // </summary>
        // <param name="s">要剖析的字串。</param>
        // <param name="value">剖析的結果。</param>
        // <param name="number">剖析 <paramref name="s"/> 是否產生數字。</param>
        // <param name="time">剖析 <paramref name="s"/> 是否產生時刻。</param>
        public static bool TryParseDateTimeValue(string str, out double value, out bool number, out bool time, InvariantFormats settings)
        {
            // The currency prefix defaults to '$'. When a currency symbol is set, only its last
            // character is passed on.
            char prefix = '$';
            var sn = settings.i.CurrencySymbol;
            if (!string.IsNullOrEmpty(sn))
            {
                prefix = sn[sn.Length - 1];
            }

            // A successful number parse sets number and clears time.
            if (GrapeCity.Documents.Excel.NumberParser.a(str, out value, prefix, GrapeCity.Documents.Excel.NumberParser.Strictness.Strict, ',', '.', ',', '.'))
            {
                number = true;
                time = false;
                return true;
            }

            number = false;
            // TimeSpan is tried before DateTime, so "12:00" is read as a span of 0.5 days rather
            // than as a date. Both TryParse calls use the current culture, and either success sets
            // time.
            if (TimeSpan.TryParse(str, out var timespan))
            {
                value = timespan.TotalDays;
                time = true;
                return true;
            }

            if (DateTime.TryParse(str, out var date))
            {
                value = DateSerial.DateTimeToSerialRounded(date);
                time = true;
                return true;
            }

            time = false;
            return false;
        }

        // <summary>
        // 將文數字的參數值轉換至雙精度浮點數字值。
        // </summary>
        // <param name="arg">一個可轉換至雙精度浮點數字值的表達式。</param>
        // <param name="error">如果未處理，則為計算中的錯誤碼。如果已經處理，則為原始值。</param>
        // <returns>若 <paramref name="arg" /> 無法轉換成雙精度浮點數，則為 <c>0</c>。</returns>
        public static double ParseNumber(string arg, ref CalcError error, InvariantFormats settings)
        {
            // The success flag is discarded; a caller learns of failure only through error.
            TryParseNumeric(ref error, arg, out double symbol, settings);
            return symbol;
        }

        // <summary>
        // 將布林值參數轉換至雙精度浮點數字值。
        // </summary>
        // <param name="arg">可轉換至雙精度浮點數字值的布林值。</param>
        // <returns><c>1.0</c> 代表 <c>true</c>。<c>0.0</c> 代表 <c>false</c>。</returns>
        public static double BoolToNumber(bool arg)
        {
            return arg ? 1 : 0;
        }

        // <summary>
        // 設定從計算中產生的錯誤碼。
        // </summary>
        // <param name="input">錯誤碼將設定為 <paramref name="error"/>。</param>
        // <param name="error">如果未處理，則為已設定的 <paramref name="input" />的錯誤碼。如果已經處理，則為原始值。</param>
        // <returns><c>0</c>。</returns>
        public static double PropagateError(CalcError input, ref CalcError error)
        {
            if (error == CalcError.None)
            {
                error = input;
            }

            return 0;
        }

        // <summary>
        // 將指定的 <see cref="CalcValue"/> 轉換至雙精度浮點數字值。
        // </summary>
        // <param name="arg"><see cref="CalcValue"/> 的值將會轉換為雙精度浮點數字值。</param>
        // <param name="error">如果未處理，則為 <see cref="CalcError"/> 計算中的錯誤碼。如果已經處理，則為原始值。</param>
        // <returns><paramref name="arg"/> 的雙精度浮點數字值。</returns>
        public static double ToNumber(CalcValue arg, ref CalcError error, CalcSettings operations, InvariantFormats settings)
        {
            var type = arg.RawType;

            if (type == ValueKind2.Number)
            {
                return arg.NumberValue;
            }

            // Text is parsed through TryParseNumeric, so unparsable text records CalcError.Value.
            if (type == ValueKind2.Text)
            {
                return ParseNumber(arg.GetText(operations), ref error, settings);
            }

            if (type == ValueKind2.Logical)
            {
                return arg.LogicalValue ? 1 : 0;
            }

            // Error and user-defined values return 0 and record an error. Any other kind returns 0
            // without an error.
            if (type == ValueKind2.Error)
            {
                if (error == CalcError.None)
                {
                    error = arg.ErrorValue;
                }
            }
            else if (type == ValueKind2.UserDefined)
            {
                if (error == CalcError.None)
                {
                    error = CalcError.Value;
                }
            }

            return 0;
        }

        // <summary>
        // 將雙精度浮點數字值參數轉換至字串。
        // </summary>
        // <param name="arg">要轉換至字串的雙精度浮點數字值。</param>
        // <returns>此執行個體的值，表示為相等值的字串。</returns>
        public static string NumberToText(double arg, InvariantFormats settings)
        {
            return Convert.ToString(arg, settings);
        }

        // <summary>
        // 將布林值轉換為字串。
        // </summary>
        // <param name="arg">要轉換的布林值。</param>
        // <returns>如果 <paramref name="arg" /> 為 <c>false</c>，則為 "FALSE"否則為"TRUE"。</returns>
        public static string BoolToText(bool arg)
        {
            // The uppercase spelling does not depend on culture.
            return arg ? "TRUE" : "FALSE";
        }

        // <summary>
        // 設定從計算中產生的錯誤碼。
        // </summary>
        // <param name="input">錯誤碼將設定為 <paramref name="error"/>。</param>
        // <param name="error">如果未處理，則為已設定的 <paramref name="input" />的錯誤碼。如果已經處理，則為原始值。</param>
        // <returns><see cref="String.Empty"/>。</returns>
        public static string ErrorToText(CalcError input, ref CalcError error)
        {
            if (error == CalcError.None)
            {
                error = input;
            }

            return string.Empty;
        }

        // <summary>
        // 將指定的 <see cref="CalcValue"/> 轉換至字串。
        // </summary>
        // <param name="arg"><see cref="CalcValue"/> 的值將會轉換為字串。</param>
        // <param name="error">如果未處理，則為 <see cref="CalcError"/> 中的出現的錯誤碼。如果已經處理，則為原始值。</param>
        // <returns><paramref name="arg"/> 的字串值。</returns>
        public static string ToText(CalcValue arg, ref CalcError error, CalcSettings operations, InvariantFormats settings)
        {
            if (arg.Type == ValueKind2.Text)
            {
                return arg.GetText(operations);
            }

            if (arg.Type == ValueKind2.Number)
            {
                return Convert.ToString(arg.NumberValue, settings);
            }

            if (arg.Type == ValueKind2.Logical)
            {
                return arg.LogicalValue ? "TRUE" : "FALSE";
            }

            // An error value records its code. Every kind other than text, number and logical
            // yields an empty string.
            if (arg.Type == ValueKind2.Error)
            {
                if (error == CalcError.None)
                {
                    error = arg.ErrorValue;
                }
            }

            return string.Empty;
        }

        // <summary>
        // 將雙精度浮點數字值轉換至布林值參數。
        // </summary>
        // <param name="arg">要轉換至布林值的雙倍。</param>
        // <returns><paramref name="arg" />，如果 不為零，則為 <c>true</c>。否則，則為 <c>false</c>。</returns>
        public static bool NumberToBool(double arg)
        {
            // Any non-zero value, NaN included, is true.
            return arg != 0;
        }

        // <summary>
        // 將格式化的布林值字串參數轉換至布林值。
        // </summary>
        // <param name="arg">包含可轉換至布林值的格式化之字串。</param>
        // <param name="error">轉換的錯誤碼。若 <paramref name="arg" /> 無法轉換成布林值，則為 <see cref="CalcError.Value"/>。</param>
        // <returns>如果 <paramref name="arg" /> 等於 "TRUE"，則為 <c>true</c>。如果 <paramref name="arg" /> 等於 "FALSE"，則為 <c>false</c>。</returns>
        public static bool TextToBool(string arg, ref CalcError error)
        {
            // 參數格式是否等於 "TRUE" 或 "FALSE"，若相等則傳回。
            // 無論大小寫為何，parse 都會嘗試變更 "True"、"true" 或 "TRUE" 等等。
            if (bool.TryParse(arg, out var value))
            {
                return value;
            }

            // Text such as "1" or "yes" fails here and records CalcError.Value.
            if (error == CalcError.None)
            {
                error = CalcError.Value;
            }
            return false;
        }

        // <summary>
        // 設定從計算中產生的錯誤碼。
        // </summary>
        // <param name="input">錯誤碼將設定為 <paramref name="error"/>。</param>
        // <param name="error">如果未處理，則為已設定的 <paramref name="input" />的錯誤碼。如果已經處理，則為原始值。</param>
        // <returns><c>false</c>。</returns>
        public static bool ErrorToBool(CalcError input, ref CalcError error)
        {
            if (error == CalcError.None)
            {
                error = input;
            }

            return false;
        }

        // <summary>
        // 將指定的 <see cref="CalcValue"/> 轉換至布林值。
        // </summary>
        // <param name="arg"><see cref="CalcValue"/> 的值將會轉換為布林值。</param>
        // <param name="error">如果未處理，則為 <see cref="CalcError"/> 中的出現的錯誤碼。如果已經處理，則為原始值。</param>
        // <returns><paramref name="arg"/>，如果 不為零，則為 <c>true</c>。否則，則為 <c>false</c>。</returns>
        public static bool ToBool(CalcValue arg, ref CalcError error, CalcSettings operations)
        {
            var type = arg.Type;

            if (type == ValueKind2.Logical)
            {
                return arg.LogicalValue;
            }

            if (type == ValueKind2.Number)
            {
                return arg.NumberValue != 0;
            }

            // Text must read as true or false. "1" fails with CalcError.Value even though the
            // number 1 gives true.
            if (type == ValueKind2.Text)
            {
                if (bool.TryParse(arg.GetText(operations), out var val))
                {
                    return val;
                }

                if (error == CalcError.None)
                {
                    error = CalcError.Value;
                }

                return false;
            }

            if (type == ValueKind2.Error)
            {
                if (error == CalcError.None)
                {
                    error = arg.ErrorValue;
                }
            }

            return false;
        }

        // <summary>
        // 在特定的計算情境之下，將運算常數轉換為 <see cref="CalcValue"/>。
        // </summary>
        // <param name="arg">輸入至轉換值。</param>
        // <returns>以 <see cref="CalcValue"/> 的雙精度浮點數字值。</returns>
        public static CalcValue FromNumber(double arg)
        {
            return new CalcValue() { NumberValue = arg };
        }

        // <summary>
        // 在特定的計算情境之下，將運算常數轉換為 <see cref="CalcValue"/>。
        // </summary>
        // <param name="arg">輸入至轉換值。</param>
        // <returns> 以 <see cref="CalcValue"/> 形式表示的字串。</returns>
        public static CalcValue FromText(string arg)
        {
            return new CalcValue() { TextValue = arg };
        }

        // <summary>
        // 在特定的計算情境之下，將運算常數轉換為 <see cref="CalcValue"/>。
        // </summary>
        // <param name="arg">輸入至轉換值。</param>
        // <returns>以 <see cref="CalcValue"/> 的布林值。</returns>
        public static CalcValue FromBool(bool arg)
        {
            return new CalcValue() { LogicalValue = arg };
        }

        // <summary>
        // 在特定的計算情境之下，將運算常數轉換為 <see cref="CalcValue"/>。
        // </summary>
        // <param name="arg">輸入至轉換值。</param>
        // <returns> 以 <see cref="CalcValue"/> 形式表示的錯誤碼。</returns>
        public static CalcValue FromError(CalcError arg)
        {
            return new CalcValue() { ErrorValue = arg };
        }

        // <summary>
        // 取得值 <paramref name="operations"/> 在指定堆疊的頂端。
        // </summary>
        // <param name="stack">搜尋堆疊的值。</param>
        // <param name="operations">運算操作堆疊。</param>
        // <returns>運算操作堆疊的值。</returns>
        public static CalcValue GetValueOrEmpty(EvalContext stack, CalcReferenceBase operations)
        {
            // A missing reference yields default(CalcValue) and evaluates nothing.
            if (operations == null) return default(CalcValue);
            return operations.Evaluate(stack);
        }

        // <summary>
        // 傳回空的計算情境。
        // </summary>
        // <returns><c>null</c>。</returns>
        public static CalcReferenceBase NoReference()
        {
            return null;
        }

        // <summary>
        // 將雙精度浮點數字值的陣列轉換為具體化之計算情境的一個衍生物件。
        // </summary>
        // <param name="values">雙精度浮點數字值的陣列。</param>
        // <returns>新的計算情境。</returns>
        public static CalcReferenceBase FromNumberArray(double[,] values, CalcContextBase dependentCell)
        {
            // The matrix takes its rows from GetLength(0) and its columns from GetLength(1), so
            // values[r, c] lands in row r, column c. The same pattern repeats in the text, bool
            // and error variants below.
            var output = new CalcRange(dependentCell, true);

            int rows = values.GetLength(0);
            int cols = values.GetLength(1);

            var area = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);

            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    // Each cell is built from a single element, so later changes to values do not
                    // reach the matrix.
                    area[r, c] = new CalcValue { NumberValue = values[r, c] };
                }
            }

            output.OnArea(area);
            return output;
        }

        // <summary>
        // 將字串值的陣列轉換為具體化之計算情境的一個衍生物件。
        // </summary>
        // <param name="values">字串值的陣列。</param>
        // <returns>新的計算情境。</returns>
        public static CalcReferenceBase FromTextArray(string[,] values, CalcContextBase dependentCell)
        {
            var output = new CalcRange(dependentCell, true);

            int rows = values.GetLength(0);
            int cols = values.GetLength(1);

            var area = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);

            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    // Text cells hold the string as given; null elements are stored as they are.
                    area[r, c] = new CalcValue { TextValue = values[r, c] };
                }
            }

            output.OnArea(area);
            return output;
        }

        // <summary>
        // 將布林值的陣列轉換為具體化之計算情境的一個衍生物件。
        // </summary>
        // <param name="values">布林值的陣列。</param>
        // <returns>新的計算情境。</returns>
        public static CalcReferenceBase FromBoolArray(bool[,] values, CalcContextBase dependentCell)
        {
            var output = new CalcRange(dependentCell, true);

            int rows = values.GetLength(0);
            int cols = values.GetLength(1);

            var area = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);

            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    area[r, c] = new CalcValue { LogicalValue = values[r, c] };
                }
            }

            output.OnArea(area);
            return output;
        }

        // <summary>
        // 將計算錯誤碼的陣列轉換為具體化之計算情境的一個衍生物件。
        // </summary>
        // <param name="values"><see cref="CalcError"/> 的陣列。</param>
        // <returns>新的計算情境。</returns>
        public static CalcReferenceBase FromErrorArray(CalcError[,] values, CalcContextBase dependentCell)
        {
            var output = new CalcRange(dependentCell, true);

            int rows = values.GetLength(0);
            int cols = values.GetLength(1);

            var area = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);

            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    area[r, c] = new CalcValue { ErrorValue = values[r, c] };
                }
            }

            output.OnArea(area);
            return output;
        }

        // <summary>
        // 將 <see cref="CalcValue"/> 值的陣列轉換為具體化之計算情境的一個衍生物件。
        // </summary>
        // <param name="values">可轉換值至參照之區域配置的陣列。</param>
        // <param name="dependentCell">指出結果的參照。</param>
        // <returns>新的計算情境。</returns>
        public static CalcReferenceBase FromArray(CellMatrix values, CalcContextBase dependentCell)
        {
            var output = new CalcRange(dependentCell, true);
            output.OnArea(values);
            return output;
        }

        // <summary>
        // 傳回 <see cref="CalcReferenceBase"/> 物件陣列中的第一個物件。
        // </summary>
        // <param name="operations">計算情境的陣列。</param>
        // <param name="dependentCell">指出結果的參照。</param>
        // <returns>陣列中的第一個計算情境。</returns>
        public static CalcReferenceBase FirstReference(CalcReferenceBase[,] operations, CalcContextBase dependentCell)
        {
            // Only the top-left element is returned; an empty array throws
            // IndexOutOfRangeException.
            return operations[0, 0];
        }

        // <summary>
        // 將計算情境轉換至逾時該情境值的陣列而逸出。
        // </summary>
        // <param name="context">計算情境將轉換至陣列。</param>
        // <param name="error">如果未處理計算，則為計算中的錯誤碼。如果已經處理，則為原始值。</param>
        // <returns>平面陣列表示情境值。</returns>
        public static CellMatrix ToArrayWithError(CalcReferenceBase context, ref CalcError error)
        {
            CellMatrix result;
            // A pending error takes precedence even over a null context. It becomes the single
            // cell of a 1x1 result and error is reset to None, so from then on the error lives
            // only in the returned array.
            if (error != CalcError.None)
            {
                result = new CellMatrix(1, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                result[0, 0] = new CalcValue { ErrorValue = error };
                error = CalcError.None;
                return result;
            }

            // A null context gives a 1x1 matrix holding default(CalcValue) and records no error.
            if (context == null) return new CellMatrix(1, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);

            int rows = context.RowCount;
            int cols = context.ColumnCount;

            // A reference with no rows or no columns becomes a single CalcError.NA cell.
            if (rows < 1 || cols < 1)
            {
                result = new CellMatrix(1, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                result[0, 0] = new CalcValue { ErrorValue = CalcError.NA };
                return result;
            }

            result = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
            // Cells are copied row by row through GetCell using zero-based positions.
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    result[r, c] = context.GetCell(r, c);
                }
            }

            return result;
        }

        // <summary>
        // 將計算情境轉換至逾時該情境值的陣列而逸出。
        // </summary>
        // <param name="context">計算情境將轉換至陣列。</param>
        // <returns>平面陣列表示情境值。</returns>
        public static CellMatrix ToValueArray(CalcReferenceBase context)
        {
            // Works like ToArrayWithError without the error and null handling; context must be
            // non-null because its counts are read immediately.
            int rows = context.RowCount;
            int cols = context.ColumnCount;

            CellMatrix result;
            if (rows < 1 || cols < 1)
            {
                result = new CellMatrix(1, 1, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                result[0, 0] = new CalcValue { ErrorValue = CalcError.NA };
                return result;
            }

            result = new CellMatrix(rows, cols, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    result[r, c] = context.GetCell(r, c);
                }
            }

            return result;
        }

        // <summary>
        // 判斷物件是否為可接受的類型。
        // </summary>
        // <param name="value">一個物件。</param>
        // <returns>如果物件為 <see cref="System.DBNull"/>，或是 <see cref="CalcError"/> 與 <see cref="System.TimeSpan"/> 以外的物件，則為 <c>true</c>，否則為 <c>false</c>。</returns>
        public static bool IsNullValue(object value)
        {
            // Convert.GetTypeCode returns TypeCode.Empty for null, so null gives false. DBNull
            // gives true. Primitives, strings and DateTime give false. A value whose type code is
            // Object, such as a List<int>, gives true unless it is a CalcError or a TimeSpan.
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.Object:
                    return !(value is CalcError || value is TimeSpan);
                case TypeCode.DBNull:
                    return true;
                default:
                    return false;
            }
        }
    }
}
