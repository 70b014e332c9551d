using System;
using System.Globalization;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Reads text typed into a cell or passed to a function as a number, the way Excel does: an
    /// optional sign or parentheses for a negative, a currency symbol before the digits, group
    /// separators, a decimal separator, an exponent and trailing percent signs. Written from its
    /// callers (ValueConversion, the VALUE function); c also gives the number format the text implies.
    /// </summary>
    internal sealed class NumberParser
    {
        [Flags]
        internal enum Strictness
        {
            Strict = 0,
            RemovePercentageCountChecks = 1,
            RelaxUserGroupSeparatorPositionChecks = 2,
        }

        /// <summary>Parses with the separators and currency symbol of the given formats; format is the implied number format.</summary>
        public bool c(string input, out double value, out string format, InvariantFormats settings)
        {
            var nf = settings?.i;
            char currency = string.IsNullOrEmpty(nf?.CurrencySymbol) ? '$' : nf.CurrencySymbol[nf.CurrencySymbol.Length - 1];
            char group = string.IsNullOrEmpty(nf?.GroupSeparator) ? ',' : nf.GroupSeparator[0];
            char dec = string.IsNullOrEmpty(nf?.DecimalSeparator) ? '.' : nf.DecimalSeparator[0];
            return Parse(input, currency, group, dec, group, dec, Strictness.Strict, out value, out format);
        }

        /// <summary>Parses with the given currency symbol and separators (the culture's own ones are accepted too).</summary>
        public static bool a(string input, out double value, char currency, Strictness strictness, char group, char dec, char localGroup, char localDec)
        {
            return Parse(input, currency, group, dec, localGroup, localDec, strictness, out value, out _);
        }

        private static bool Parse(string input, char currency, char group, char dec, char localGroup, char localDec, Strictness strictness, out double value, out string format)
        {
            value = 0;
            format = null;
            if (input == null)
                return false;
            string s = input.Trim();
            if (s.Length == 0)
                return false;

            bool negative = false, hasCurrency = false, hasGroups = false;
            int percents = 0;
            if (s[0] == '(' && s[s.Length - 1] == ')')
            {
                negative = true;
                s = s.Substring(1, s.Length - 2).Trim();
            }
            int pos = 0;
            if (pos < s.Length && s[pos] == currency) { hasCurrency = true; pos++; }
            if (pos < s.Length && (s[pos] == '-' || s[pos] == '+'))
            {
                if (negative && s[pos] == '-') return false;
                negative |= s[pos] == '-';
                pos++;
            }
            if (!hasCurrency && pos < s.Length && s[pos] == currency) { hasCurrency = true; pos++; }

            int end = s.Length;
            while (end > pos && (s[end - 1] == '%' || s[end - 1] == ' '))
            {
                if (s[end - 1] == '%') percents++;
                end--;
            }
            if (percents > 1 && (strictness & Strictness.RemovePercentageCountChecks) == 0)
                return false;
            if (!hasCurrency && end > pos && s[end - 1] == currency) { hasCurrency = true; end--; }

            var digits = new StringBuilder();
            bool seenDecimal = false, seenDigit = false;
            int lastGroup = -1, decimals = 0, intDigits = 0;
            bool exponent = false;
            for (int i = pos; i < end; i++)
            {
                char ch = s[i];
                if (ch >= '0' && ch <= '9')
                {
                    digits.Append(ch);
                    seenDigit = true;
                    if (seenDecimal) decimals++; else intDigits++;
                }
                else if (!seenDecimal && (ch == dec || ch == localDec) && !(ch == group && dec != group))
                {
                    if (lastGroup >= 0 && intDigits - lastGroup != 3 && (strictness & Strictness.RelaxUserGroupSeparatorPositionChecks) == 0)
                        return false;
                    seenDecimal = true;
                    digits.Append('.');
                }
                else if (!seenDecimal && (ch == group || ch == localGroup))
                {
                    if (intDigits == 0) return false;
                    if (lastGroup >= 0 && intDigits - lastGroup != 3 && (strictness & Strictness.RelaxUserGroupSeparatorPositionChecks) == 0)
                        return false;
                    lastGroup = intDigits;
                    hasGroups = true;
                }
                else if ((ch == 'e' || ch == 'E') && seenDigit && i + 1 < end)
                {
                    if (lastGroup >= 0 && intDigits - lastGroup != 3 && (strictness & Strictness.RelaxUserGroupSeparatorPositionChecks) == 0)
                        return false;
                    exponent = true;
                    digits.Append('E');
                    i++;
                    if (s[i] == '+' || s[i] == '-') { digits.Append(s[i]); i++; }
                    if (i >= end) return false;
                    for (; i < end; i++)
                    {
                        if (s[i] < '0' || s[i] > '9') return false;
                        digits.Append(s[i]);
                    }
                    lastGroup = -1;
                    break;
                }
                else
                {
                    return false;
                }
            }
            if (!seenDigit)
                return false;
            if (lastGroup >= 0 && !seenDecimal && intDigits - lastGroup != 3 && (strictness & Strictness.RelaxUserGroupSeparatorPositionChecks) == 0)
                return false;
            if (!double.TryParse(digits.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return false;
            for (int p = 0; p < percents; p++)
                value /= 100;
            if (negative)
                value = -value;

            string places = decimals > 0 ? "." + new string('0', Math.Min(decimals, 2)) : string.Empty;
            if (exponent)
                format = "0.00E+00";
            else if (percents > 0)
                format = "0" + (decimals > 0 ? ".00" : string.Empty) + "%";
            else if (hasCurrency)
                format = currency + "#,##0" + (decimals > 0 ? ".00" : string.Empty) + (negative && input.Trim().StartsWith("(") ? ";(" + currency + "#,##0" + (decimals > 0 ? ".00" : string.Empty) + ")" : string.Empty);
            else if (hasGroups)
                format = "#,##0" + places;
            else
                format = null;
            return true;
        }
    }
}
