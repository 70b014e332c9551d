/*
 * Represents a literal value inside a parsed expression tree and turns literal text into one.
 * Recognize tries the integer, floating-point, Boolean and #-delimited date/time parsers in that
 * order and keeps the first match with its result type. Text that no parser matches is kept as a
 * String, and null or empty text maps to the shared EmptyString instance. The parsers walk the
 * text with an index and share ValidateDigit for digit values in each base; IsDateTime chains
 * IsDate and IsTime through a ref index. GenerateExpressionString goes the other way, writing the
 * value back as text, while equality and hashing look only at the stored value.
 */
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using System;
using System.Globalization;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    [Serializable]
    internal sealed class ConstantExpressionInfo : ExpressionInfo
    {
        #region Fields

        /// <summary>
        /// From Recognize this is an Int32, Int64 or Int16, a double, float or decimal, a bool, a
        /// DateTime, or the raw text when no parser matched; a null value formats as empty text.
        /// </summary>
        private readonly object _constantResult;
        /// <summary>
        /// Whether the literal sits inside an expression rather than standing as plain text;
        /// GenerateExpressionString quotes String values only when this is set, and EvalConst sends
        /// non-expression values to Literal.Parse instead.
        /// </summary>
        private readonly bool _isExpression;

        #endregion Fields

        #region Constructors

        internal ConstantExpressionInfo(string expression, object constantResult, ExpressionResultType resultType, bool isExpression)
            : base(expression, resultType)
        {
            _constantResult = constantResult;
            _isExpression = isExpression;
        }

        #endregion Constructors

        #region Constants

        /// <summary>
        /// Mixed into GetHashCode so a constant hashes differently from its bare value; it comes
        /// from the type's hash code, which is not guaranteed to match between runs, so hashes
        /// should not be persisted.
        /// </summary>
        private static readonly int HashSalt = typeof(ConstantExpressionInfo).GetHashCode();
        /// <summary>
        /// Shared instance that Recognize returns for null or empty text: its text is a pair of
        /// double quotes, its value the empty string, and it is marked as an expression whatever
        /// the caller passed.
        /// </summary>
        internal static readonly ConstantExpressionInfo EmptyString = new ConstantExpressionInfo(@"""""", "", ExpressionResultType.String, true);

        #endregion Constants

        #region Properties

        #region VisibleInterface

        public object Value
        {
            get { return _constantResult; }
        }

        #endregion VisibleInterface

        #region Virtual Properties

        public override bool IsConstant
        {
            get { return true; }
        }

        public override bool IsExpression
        {
            get { return _isExpression; }
        }

        #endregion Virtual Properties

        #endregion Properties

        #region Methods

        #region VisibleInterface (Virtual methods)

        /// <summary>
        /// Two constants are equal when their values are equal by Object.Equals; result type,
        /// IsExpression and text are ignored, and boxed values of different types differ, so an
        /// Int32 1 and an Int64 1 are not equal. Null or any other ExpressionInfo subtype gives
        /// false.
        /// </summary>
        public override bool Equals(ExpressionInfo expression)
        {
            var oth = expression as ConstantExpressionInfo;
            if (oth == null)
                return false;

            return Object.Equals(_constantResult, oth._constantResult);
        }

        /// <summary>
        /// Uses only the value, matching Equals, so equal constants hash alike; a null value
        /// contributes 0 and leaves just the salt.
        /// </summary>
        public override int GetHashCode()
        {
            return HashSalt ^ (_constantResult != null ? _constantResult.GetHashCode() : 0);
        }

        #endregion VisibleInterface (Virtual methods)

        #region Internal Interface (Virtual methods)

        /// <summary>
        /// Rebuilds the Expression text from the value, stores it on the instance and returns it.
        /// Doubling each kind of quote matches IsString, which reads two consecutive quote
        /// characters as one, so the value a"b is written as "a""b" and parses back to a"b.
        /// </summary>
        internal override string GenerateExpressionString()
        {
            // A string that belongs to an expression gets its quotes back; inner quote characters
            // are doubled.
            if (ResultType == ExpressionResultType.String && IsExpression)
                Expression = "\"" + _constantResult?.ToString()?.Replace("\"", "\"\"").Replace("“", "““").Replace("”", "””") + "\"";
            else
            {
                // The invariant culture keeps the format independent of locale, so 1.5 is written
                // as 1.5 even where the decimal separator is a comma; a null value becomes empty
                // text.
                Expression = _constantResult == null ? string.Empty : string.Format(CultureInfo.InvariantCulture, "{0}", _constantResult);
            }
            return Expression;
        }

        #endregion Internal Interface (Virtual methods)

        #region Static methods

        /// <summary>
        /// Builds a constant from literal text. isExpression is stored as given, except for null or
        /// empty text, which yields the shared EmptyString. The text is kept unchanged as
        /// Expression even when a value was parsed from it.
        /// </summary>
        internal static ConstantExpressionInfo Recognize(string expression, bool isExpression)
        {
            if (String.IsNullOrEmpty(expression))
                return EmptyString;

            ExpressionResultType resultType;

            var res = GetConstantResult(expression, out resultType);
            return new ConstantExpressionInfo(expression, res, resultType, isExpression);
        }

        /// <summary>
        /// The order of attempts settles ambiguous text: "12" matches IsInteger before the
        /// floating-point parser sees it, and "True" fails both number parsers before matching as a
        /// Boolean. Text that fails every parser is returned unchanged as a String, quotes
        /// included.
        /// </summary>
        private static object GetConstantResult(String expression, out ExpressionResultType resultType)
        {
            object result;

            if (IsInteger(expression, out result))
            {
                resultType = ExpressionResultType.Integer;
                return result;
            }
            if (IsFloatingPointLiteral(expression, out result))
            {
                resultType = ExpressionResultType.Float;
                return result;
            }
            if (IsBoolean(expression, out result))
            {
                resultType = ExpressionResultType.Boolean;
                return result;
            }
            if (IsDateTime(expression, out result))
            {
                resultType = ExpressionResultType.DateTime;
                return result;
            }
            resultType = ExpressionResultType.String;
            return expression;
        }

        /// <summary>
        /// Matches "True" or "False" in any letter case under the invariant culture; when neither
        /// matches, result is false and the method returns false.
        /// </summary>
        internal static bool IsBoolean(string s, out object result)
        {
            if (StringComparer.InvariantCultureIgnoreCase.Equals(Boolean.TrueString, s))
            {
                result = true;
                return true;
            }
            if (StringComparer.InvariantCultureIgnoreCase.Equals(Boolean.FalseString, s))
            {
                result = false;
                return true;
            }
            result = false;
            return false;
        }

        internal static bool IsInteger(string s, out object result)
        {
            result = null;
            int sign = 1;
            if (string.IsNullOrEmpty(s))
                return false;
            int index = 0;
            if (s[index] == '-')
            {
                index++;
                sign = -1;
                if (index >= s.Length)
                    return false;
            }
            else if (s[index] == '+')
            {
                index++;
                if (index >= s.Length)
                    return false;
            }
            DigitType dT = DigitType.IntLiteral;
            // The prefix must be followed by at least one digit of its base, so "&H" alone or
            // "&X1" returns false.
            if (s[index] == '&')
            {
                index++;
                if (index >= s.Length)
                    return false;
                if (s[index] == 'h' || s[index] == 'H')
                {
                    index++;
                    dT = DigitType.HexLiteral;
                }
                else if (s[index] == 'o' || s[index] == 'O')
                {
                    index++;
                    dT = DigitType.OctalLiteral;
                }
                else
                    return false;
                if (index >= s.Length)
                    return false;
            }

            int temp = 0;
            if (!ValidateDigit(s[index], dT, out temp))
                return false;
            // Digits accumulate as a positive long in the prefix's base: "&H1F" gives 1*16+15 = 31
            // and "&O17" gives 1*8+7 = 15.
            long returnval = (long)temp;
            index++;
            while (index < s.Length && ValidateDigit(s[index], dT, out temp))
            {
                switch (dT)
                {
                    case DigitType.HexLiteral:
                        {
                            returnval *= 16;
                            break;
                        }
                    case DigitType.OctalLiteral:
                        {
                            returnval *= 8;
                            break;
                        }
                    default:
                        {
                            returnval *= 10;
                            break;
                        }
                }
                returnval += temp;
                index++;
            }
            // The sign is applied once, after all digits are read, so "-12" becomes -12 and "+12"
            // stays 12.
            returnval *= (long)sign;

            // The whole text was consumed by digits: an Int32 is returned when the value fits its
            // range, otherwise the Int64.
            if (index >= s.Length)
            {
                if (returnval <= Int32.MaxValue && returnval >= Int32.MinValue)
                    result = Convert.ToInt32(returnval);
                else
                    result = returnval;
                return true;
            }
            // S selects Int16, so "100S" gives a short 100.
            if (s[index] == 's' || s[index] == 'S')
            {
                // With an S suffix, a value outside the Int16 range returns false.
                if (returnval <= Int16.MaxValue && returnval >= Int16.MinValue)
                    result = Convert.ToInt16(returnval);
                else
                {
                    result = 0;
                    return false;
                }

                index++;
                if (index >= s.Length)
                    return true;
            }
            if (s[index] == 'i' || s[index] == 'I')
            {
                if (returnval <= Int32.MaxValue && returnval >= Int32.MinValue)
                    result = Convert.ToInt32(returnval);
                else
                {
                    result = 0;
                    return false;
                }

                index++;
                if (index >= s.Length)
                    return true;
            }
            // L keeps the Int64 even for small values, so "12L" gives a long 12 although it would
            // fit an Int32.
            if (s[index] == 'l' || s[index] == 'L')
            {
                result = returnval;
                index++;
                if (index >= s.Length)
                    return true;
            }
            // Any character left after the digits and suffix, as in "12x", fails.
            result = 0;
            return false;
        }

        /// <summary>
        /// Converts one character to its digit value in the given base and reports whether it is a
        /// digit of that base; hex letters are accepted in both cases, and result is 0 on false.
        /// </summary>
        private static bool ValidateDigit(char c, DigitType type, out int result)
        {
            result = 0;
            switch (type)
            {
                case DigitType.HexLiteral:
                    {
                        if (c >= '0' && c <= '9')
                            result = c - '0';
                        else if (c >= 'a' && c <= 'f')
                            result = 10 + (c - 'a');
                        else if (c >= 'A' && c <= 'F')
                            result = 10 + (c - 'A');
                        else
                            return false;
                        break;
                    }
                case DigitType.OctalLiteral:
                    {
                        if (c >= '0' && c <= '7')
                            result = c - '0';
                        else
                            return false;
                        break;
                    }
                default:
                    {
                        if (c >= '0' && c <= '9')
                            result = c - '0';
                        else
                            return false;
                        break;
                    }
            }

            return true;
        }

        private enum DigitType
        {
            IntLiteral,
            HexLiteral,
            OctalLiteral
        }

        /// <summary>
        /// Recognizes a date/time literal enclosed in '#', such as "#1/15/2020 3:30 PM#".
        /// Whitespace may follow the opening and precede the closing '#'. The date and the time are
        /// each optional but not both, and nothing may follow the closing '#'. IsDate and IsTime
        /// advance the shared index and report Success, NonExistant or Fail.
        /// </summary>
        internal static bool IsDateTime(string s, out object result)
        {
            result = new DateTime();
            if (string.IsNullOrEmpty(s))
                return false;
            int index = 0;
            if (s[index] != '#')
                return false;
            index++;
            if (index >= s.Length)
                return false;
            while (index < s.Length && char.IsWhiteSpace(s, index))
                index++;
            if (index >= s.Length)
                return false;

            // Defaults for absent parts: a time-only literal such as "#15:30#" gets the date
            // 1/1/0001. When no time is present IsTime sets the hour to 12, so "#1/15/2020#"
            // yields 1/15/2020 12:00:00.
            int month = 1;
            int day = 1;
            int year = 1;
            int hour = 12;
            int minute = 0;
            int second = 0;
            var dateResult = IsDate(s, ref index, ref month, ref day, ref year);
            if (dateResult == DateTimeResult.Fail)
                return false;
            if (index >= s.Length)
                return false;

            // Whitespace between date and time is skipped only after a date was read; without a
            // date the index is still at the first non-space character after '#'.
            if (dateResult == DateTimeResult.Success)
            {
                while (index < s.Length && char.IsWhiteSpace(s, index))
                    index++;
                if (index >= s.Length)
                    return false;
            }

            // IsTime starts where IsDate stopped, and a failure in either helper rejects the whole
            // literal.
            var timeRes = IsTime(s, ref index, ref hour, ref minute, ref second);
            if (timeRes == DateTimeResult.Fail)
                return false;
            if (index >= s.Length)
                return false;
            // A literal with neither part, such as "# #", is rejected here.
            if (dateResult == DateTimeResult.NonExistant && timeRes == DateTimeResult.NonExistant)
                return false;
            while (index < s.Length && char.IsWhiteSpace(s, index))
                index++;
            if (index >= s.Length)
                return false;
            // The closing '#' must be the last character, so "#1/15/2020# x" returns false.
            if (s[index] != '#')
                return false;
            index++;
            if (index < s.Length)
                return false;

            result = new DateTime(year, month, day, hour, minute, second);
            return true;
        }

        private enum DateTimeResult
        {
            Success,
            NonExistant,
            Fail
        }

        /// <summary>
        /// Reads month, day and year separated by one separator, '/' or '-', chosen by looking for
        /// it in the three characters from the index. Month and day take one or two digits, the
        /// month must be 1-12, the year exactly four digits, and the day is checked with
        /// DateTime.DaysInMonth, so "2/30/2020" fails. Text with no separator in that window, or
        /// starting with a non-digit, is NonExistant with the index restored, so it can be read as
        /// a time.
        /// </summary>
        private static DateTimeResult IsDate(string s, ref int index, ref int month, ref int day, ref int year)
        {
            int start = index;
            bool bad = false;
            char sep = ' '; // separator between month, day and year
            // The three-character window finds the separator after a one- or two-digit month:
            // "12/" contains '/', while "3:30" has neither separator and is treated as having no
            // date.
            if (s.Length - index < 3) // 1/1/x...
                bad = true;
            else if (s.IndexOf('/', index, 3) == -1)
            {
                if (s.IndexOf('-', index, 3) == -1)
                    bad = true;
                else // 1-1...
                    sep = '-';
            }
            else // 1/1...
                sep = '/';

            if (bad)
            {
                index = start;
                month = 1;
                day = 1;
                year = 1;
                return DateTimeResult.NonExistant;
            }

            int temp;
            if (ValidateDigit(s[index], DigitType.IntLiteral, out temp))
            {
                month = temp;
                // get the month
                index++;
                if (index >= s.Length)
                    return DateTimeResult.Fail;
                if (ValidateDigit(s[index], DigitType.IntLiteral, out temp))
                {
                    month *= 10;
                    month += temp;
                    index++;
                    if (index >= s.Length)
                        return DateTimeResult.Fail;
                }
                // Both separators must match the one found above, so "1/15-2020" fails; a month of
                // 0 or above 12, as in "13/1/2020", fails too.
                if (s[index] != sep || month < 1 || month > 12)
                    return DateTimeResult.Fail;
                index++;
                if (index >= s.Length)
                    return DateTimeResult.Fail;

                if (ValidateDigit(s[index], DigitType.IntLiteral, out temp))
                {
                    day = temp;
                    // get the day
                    index++;
                    if (index >= s.Length)
                        return DateTimeResult.Fail;
                    if (ValidateDigit(s[index], DigitType.IntLiteral, out temp))
                    {
                        day *= 10;
                        day += temp;
                        index++;
                        if (index >= s.Length)
                            return DateTimeResult.Fail;
                    }
                    if (s[index] != sep)
                        return DateTimeResult.Fail;
                    index++;
                    if (index >= s.Length)
                        return DateTimeResult.Fail;

                    // Reads digits until four have been taken; a non-digit before the fourth, as
                    // in "1/15/20#", leaves the count below 4 and fails.
                    int yearSignals = 0;
                    // get the year, could be a 4 digit valued int
                    while (ValidateDigit(s[index], DigitType.IntLiteral, out temp))
                    {
                        if (yearSignals == 0)
                            year = temp;
                        else
                        {
                            year *= 10;
                            year += temp;
                        }
                        index++;
                        yearSignals++;
                        if (yearSignals == 4)
                            break;
                        if (index >= s.Length)
                            return DateTimeResult.Fail;
                    }
                    // A year of 0000 fails here, as does a day of 0 or one beyond the month's
                    // length.
                    if (yearSignals < 4)
                        return DateTimeResult.Fail;
                    else if (year < 1 || day < 1 || day > DateTime.DaysInMonth(year, month))
                        return DateTimeResult.Fail;
                    else
                        return DateTimeResult.Success;
                }
                else
                    return DateTimeResult.Fail;
            }
            else // just a time
            {
                index = start;
                month = 1;
                day = 1;
                year = 1;
                return DateTimeResult.NonExistant;
            }
        }

        /// <summary>
        /// Reads an hour of one or two digits (0-23), then either a colon with minutes and optional
        /// colon-and-seconds, or an AM/PM marker right after the hour as in "3PM". After minutes or
        /// seconds, whitespace may come before AM or PM. With a marker the hour must be 12 or less:
        /// 12 AM becomes 0, 12 PM stays 12 and 3 PM becomes 15. Text not starting with a digit is
        /// NonExistant with the index restored.
        /// </summary>
        private static DateTimeResult IsTime(string s, ref int index, ref int hour, ref int minute, ref int second)
        {
            int start = index;
            bool pm = false;
            int temp;
            if (ValidateDigit(s[index], DigitType.IntLiteral, out temp))
            {
                hour = temp;
                index++;
                if (index >= s.Length)
                    return DateTimeResult.Fail;
                if (ValidateDigit(s[index], DigitType.IntLiteral, out temp))
                {
                    hour *= 10;
                    hour += temp;
                    index++;
                    if (index >= s.Length)
                        return DateTimeResult.Fail;
                }
                // Two digits above 23, such as "25:00", fail before any AM/PM check.
                if (hour < 0 || hour > 23)
                    return DateTimeResult.Fail;
            }
            else
            {
                index = start;
                hour = 12;
                minute = 0;
                second = 0;
                return DateTimeResult.NonExistant;
            }

            // Without a colon, only a marker directly after the hour is accepted, and M must
            // follow it, so "3P#" fails.
            if (s[index] != ':')
            {
                if (s[index] == 'p' || s[index] == 'P')
                    pm = true;
                else if (s[index] != 'a' && s[index] != 'A')
                {
                    index = start;
                    hour = 1;
                    minute = 1;
                    second = 1;
                    return DateTimeResult.NonExistant;
                }
                index++;
                if (index >= s.Length)
                    return DateTimeResult.Fail;
                if (s[index] == 'm' || s[index] == 'M')
                {
                    if (hour > 12)
                        return DateTimeResult.Fail;

                    if (hour == 12)
                        hour = 0;
                    if (pm)
                        hour += 12;

                    index++;
                    if (index >= s.Length)
                        return DateTimeResult.Fail;
                    return DateTimeResult.Success;
                }
                else
                    return DateTimeResult.Fail;
            }
            index++;
            if (index >= s.Length)
                return DateTimeResult.Fail;

            if (ValidateDigit(s[index], DigitType.IntLiteral, out temp))
            {
                minute = temp;
                index++;
                if (index >= s.Length)
                    return DateTimeResult.Fail;
                if (ValidateDigit(s[index], DigitType.IntLiteral, out temp))
                {
                    minute *= 10;
                    minute += temp;
                    index++;
                    if (index >= s.Length)
                        return DateTimeResult.Fail;
                }
                // Minutes must follow the colon and be 0-59; seconds below follow the same rule
                // but are optional.
                if (minute < 0 || minute >= 60)
                    return DateTimeResult.Fail;
            }
            else
                return DateTimeResult.Fail;

            if (s[index] == ':')
            {
                index++;
                if (index >= s.Length)
                    return DateTimeResult.Fail;

                if (ValidateDigit(s[index], DigitType.IntLiteral, out temp))
                {
                    second = temp;
                    index++;
                    if (index >= s.Length)
                        return DateTimeResult.Fail;
                    if (ValidateDigit(s[index], DigitType.IntLiteral, out temp))
                    {
                        second *= 10;
                        second += temp;
                        index++;
                        if (index >= s.Length)
                            return DateTimeResult.Fail;
                    }
                    if (second < 0 || second >= 60)
                        return DateTimeResult.Fail;
                }
                else
                    return DateTimeResult.Fail;
            }
            // After the last number, whitespace is skipped before looking for a marker; any
            // character other than A or P ends the time successfully without being consumed,
            // leaving the closing '#' for IsDateTime.
            while (index < s.Length && char.IsWhiteSpace(s, index))
                index++;
            if (index >= s.Length)
                return DateTimeResult.Fail;
            if (s[index] == 'p' || s[index] == 'P')
                pm = true;
            else if (s[index] != 'a' && s[index] != 'A')
                return DateTimeResult.Success;
            index++;
            if (index >= s.Length)
                return DateTimeResult.Fail;
            if (s[index] == 'm' || s[index] == 'M')
            {
                if (hour > 12)
                    return DateTimeResult.Fail;
                if (hour == 12)
                    hour = 0;
                if (pm)
                    hour += 12;
                index++;
                // No end check is made after 'M' here; IsDateTime fails if nothing follows.
                return DateTimeResult.Success;
            }
            return DateTimeResult.Fail;
        }

        /// <summary>
        /// Recognizes floating-point literals: an optional integer part, an optional fraction after
        /// '.', an optional exponent and an optional suffix F (float), D (decimal) or R (double).
        /// Unsuffixed results are double. Plain digits with no point, exponent or suffix return
        /// false so they stay integers, and a leading sign is not accepted.
        /// </summary>
        internal static bool IsFloatingPointLiteral(string s, out object result)
        {
            result = null;
            long number = 0;
            long decimalnum = 0;
            long exponent = 0;
            if (string.IsNullOrEmpty(s))
                return false;
            int index = 0;
            bool gotDecimal = false;
            // A leading point, as in ".5", sends the first digits straight into the fractional
            // part.
            if (s[index] == '.')
            {
                index++;
                gotDecimal = true;
                if (index >= s.Length)
                    return false;
            }
            int numDec = 0;
            int temp;
            if (!ValidateDigit(s[index], DigitType.IntLiteral, out temp))
                return false;
            if (gotDecimal)
                decimalnum = temp;   // if we saw a decimal initially, temp is used to compute the decimal
            else
                number = temp;
            index++;
            // numDec counts the digits read so far; it is reset at the '.' below, so only fraction
            // digits set the divisor.
            numDec++;
            while (index < s.Length && ValidateDigit(s[index], DigitType.IntLiteral, out temp))
            {
                if (gotDecimal)
                {
                    decimalnum *= 10;
                    decimalnum += temp;      // if we saw a decimal, temp is used to compute the decimal
                }
                else
                {
                    number *= 10;
                    number += temp;
                }
                index++;
                numDec++;
            }
            if (index >= s.Length)
            {
                if (gotDecimal)       // if we only saw a decimal, for example .9, the decimal computation is performed
                    result = (decimalnum / Math.Pow(10, numDec));
                else
                    return false;     // if we didn't see a decimal initially, the number is an integer, not a floating point
                return true;
            }
            // A second point, as in ".5.3", fails; otherwise at least one digit must follow the
            // point, so "1." fails.
            if (s[index] == '.')
            {
                numDec = 0;
                if (gotDecimal)
                    return false;
                else
                {
                    index++;
                    if (index >= s.Length)
                        return false;
                    gotDecimal = true;
                    if (!ValidateDigit(s[index], DigitType.IntLiteral, out temp))
                        return false;

                    decimalnum = temp;
                    numDec++;
                    index++;
                }
                while (index < s.Length && ValidateDigit(s[index], DigitType.IntLiteral, out temp))
                {
                    decimalnum *= 10;
                    decimalnum += temp;
                    index++;
                    numDec++;
                }
                if (index >= s.Length)
                {
                    // The fraction is its digit run divided by 10 to the number of fraction
                    // digits: "1.05" gives decimalnum 5 and numDec 2, so 1 + 5/100 = 1.05, with
                    // the leading zero kept by the count.
                    result = (number + decimalnum / Math.Pow(10, numDec));
                    return true;
                }
            }
            // The exponent needs an explicit sign: "1.5e+2" gives 1.5 * 10^2 = 150 and "2e-1"
            // gives 0.2, while "1e5" returns false.
            if (s[index] == 'e' || s[index] == 'E') // found an 'e' time to check exponential stuff
            {
                index++;
                if (index >= s.Length)
                    return false;
                int sign = 1;
                if (s[index] == '-')
                {
                    sign = -1;
                    index++;
                    if (index >= s.Length)
                        return false;
                }
                else if (s[index] == '+')
                {
                    index++;
                    if (index >= s.Length)
                        return false;
                }
                else
                    return false;
                if (!ValidateDigit(s[index], DigitType.IntLiteral, out temp))
                    return false;
                exponent = temp;
                index++;
                while (index < s.Length && ValidateDigit(s[index], DigitType.IntLiteral, out temp))
                {
                    exponent *= 10;
                    exponent += temp;
                    index++;
                }
                exponent *= sign;
                if (index >= s.Length)
                {
                    double val = number;
                    if (decimalnum != 0)
                        val += (decimalnum / Math.Pow(10, numDec));
                    result = (val * Math.Pow(10, exponent));
                    return true;
                }
            }
            // A suffix applies to everything read before it, exponent included: "1.5e+2F" gives
            // the float 150 and "12F" the float 12, each built as a double first and then
            // converted.
            if (s[index] == 'f' || s[index] == 'F')
            {
                double val = number;
                if (decimalnum != 0)
                    val += (decimalnum / Math.Pow(10, numDec));
                result = Convert.ToSingle(val * Math.Pow(10, exponent));
                index++;
                if (index >= s.Length)
                    return true;
            }
            // D yields a decimal converted from the computed double, so "2.5D" gives 2.5m.
            if (s[index] == 'd' || s[index] == 'D')
            {
                double val = number;
                if (decimalnum != 0)
                    val += (decimalnum / Math.Pow(10, numDec));
                result = Convert.ToDecimal(val * Math.Pow(10, exponent));
                index++;
                if (index >= s.Length)
                    return true;
            }
            // R yields a double, the same type as an unsuffixed literal, so "12R" gives 12.0 where
            // "12" alone is not accepted here.
            if (s[index] == 'r' || s[index] == 'R')
            {
                index++;
                double val = number;
                if (decimalnum != 0)
                    val += (decimalnum / Math.Pow(10, numDec));
                result = (val * Math.Pow(10, exponent));
                if (index >= s.Length)
                    return true;
            }
            // Any other trailing character, as in "1.5x", fails.
            return false;
        }

        /// <summary>
        /// Parses a quoted string literal and returns its content without the outer quotes.
        /// Straight and curly double quotes are interchangeable, two quote characters in a row
        /// stand for one quote (the second is kept), and the closing quote must be the last
        /// character. The text "a""b" yields a"b, while "a"b fails.
        /// </summary>
        internal static bool IsString(string s, out object result)
        {
            result = null;
            string resultval = string.Empty;
            int index = 0;
            if (s.Length <= index)
                return false;
            if (!IsDoubleQuote(s[index]))
                return false;
            index++;
            bool sawCloser = false;
            while (index < s.Length)
            {
                // After a quote, the next character decides: another quote makes an escaped quote
                // and the string goes on; anything else is text after the closer, which fails.
                if (sawCloser)
                {
                    if (IsDoubleQuote(s[index]))
                    {
                        sawCloser = false;
                        resultval += s[index].ToString();
                        index++;
                    }
                    else
                        return false;
                }
                else
                {
                    if (!IsDoubleQuote(s[index]))
                    {
                        sawCloser = false;
                        resultval += s[index].ToString();
                        index++;
                    }
                    else
                    {
                        sawCloser = true;
                        index++;
                    }
                }
            }
            // The loop ends with sawCloser set only if the last character was an unpaired quote,
            // so an unterminated "abc fails and an empty pair "" gives the empty string.
            if (sawCloser)
            {
                result = resultval;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The straight double quote and the left and right curly double quotes count alike here
        /// and in GenerateExpressionString's doubling.
        /// </summary>
        private static bool IsDoubleQuote(char c)
        {
            switch (c)
            {
                case '"': return true;
                case '“': return true;
                case '”': return true;
            }
            return false;
        }

        #endregion Static methods
        #endregion Methods
    }
}
