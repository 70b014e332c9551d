/*
 * Turns values into display strings for the visualization code. format chooses by runtime type:
 * strings pass through and numbers, whether boxed or held in a MultiType, go to formatNumber.
 * DateTimes use .NET date format strings, null becomes an empty string and anything else uses
 * ToString. formatNumber reads a short specifier made of a lowercase letter, a digit count,
 * trailing commas and a symbol, then applies scaling, rounding, digit grouping and the currency or
 * percent patterns held in the static numberFormat table.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DataVisualization.core
{
    internal class Globalize
    {
        /// <summary>
        /// Index 0 of pattern is used for negative values and index 1 otherwise; the formatted
        /// number replaces n.
        /// </summary>
        private static tPatternEmpty numberFormatPercent = new tPatternEmpty()
        {
            pattern = new string[] { "-n %", "n %"}, empty = string.Empty
        };

        private static tDecimalsSymbolPattern numberFormatCurrency = new tDecimalsSymbolPattern()
        {
            decimals = 2, symbol = "$", pattern = new string[] { "($n)", "$n"  }
        };
        
        /// <summary>
        /// formatNumber looks up the percent and currency entries by key and casts them back to
        /// their types, so the keys and value types must stay in step.
        /// </summary>
        private static Dictionary<string, object> numberFormat = new Dictionary<string, object>()
        {
            {".","." },
            {",",","},           
            {"percent", numberFormatPercent},
            {"currency",numberFormatCurrency }
        };

        public static string format(object value, string format, bool trim = false, bool truncate = false){
            if (value is string){
                return value as String;
            }

            if (Utils.isNumber(value)){
                double n = Double.NaN;
                MultiType multi = value as MultiType;
                if(multi != null){
                    n = multi.GetValue<double>();
                } else {
                    n = Convert.ToDouble(value);
                }
                if(string.IsNullOrEmpty(format)){
                    // With no format, whole numbers get no decimals and others get two, e.g. 3.0
                    // uses n0 and 3.5 uses n2.
                    format = n == System.Math.Round(n) ? "n0" : "n2";
                }
                return formatNumber(n, format, trim, truncate);
            }

            if (value as System.DateTime? != null){
                var datetime = value as System.DateTime?;
                if (string.IsNullOrEmpty(format)){
                    format = "d";
                }
                return datetime.Value.ToString(format);
            }

            var m = value as MultiType;
            if (m != null && m.IsType<DateTime>()){
                var datetime = m.GetValue<DateTime>();
                if (string.IsNullOrEmpty(format)){
                    format = "d";
                }
                return datetime.ToString(format);
            }

            if(value == null){
                return "";
            }
            return value.ToString();
        }

        public static string formatNumber(double value, string format, bool trim = false, bool truncate = false){
            // Regex.Split keeps captured groups, so for "c2,€" indexes 1 to 4 hold c, 2, "," and
            // "€". Only a lowercase letter matches; with no match the array has one entry and f
            // falls back to n.
            var regex = new Regex(@"([a-z])(\d*)(,*)(.*)");
            var numberFixData = numberFormat;

            var formats = format != null ? regex.Split(format) : null;
            var f = formats != null && formats.Length > 1 && !string.IsNullOrEmpty(formats[1]) ? formats[1].ToLower() : "n";

            // The digit count defaults to 2 for currency, otherwise to 0 for whole values and 2
            // for fractional ones.
            int flength = formats != null && formats.Length > 2 && !string.IsNullOrEmpty(formats[2]) ? int.Parse(formats[2]) : (f == "c") ? 2 : value == Math.Round(value) ? 0 : 2;
            int commaLength = formats != null && formats.Length > 3 && !string.IsNullOrEmpty(formats[3]) ? 3 * formats[3].Length : 0;
            string symbolString = formats != null && formats.Length > 4 && !string.IsNullOrEmpty(formats[4]) ? formats[4] : "$";

            string decimalsString = ".";
            string commasString = ",";


            // Each trailing comma scales down by a thousand: 1234567 with n2, becomes 1234.567,
            // shown as 1,234.57.
            if (commaLength != 0) 
                value /= Math.Pow(10, commaLength);

            if (f == "d" || f == "x"){
                // d and x work on the rounded absolute value, pad it with zeros to the digit count
                // and then restore the sign: 42 with d5 gives 00042, and -7.6 with d gives -8.
                var dn = Math.Round(Math.Abs(value));
                // The "D" format gives a plain integer with no grouping separators, so the zero
                // padding counts only digits.
                var retDN = ((long)dn).ToString(f == "d" ? "D" : "X");

                while (retDN.Length < flength) retDN = "0" + retDN;
                if (value < 0) retDN = "-" + retDN;
                if(format != null && format[0] == 'X')                
                    return retDN.ToUpper();
                return retDN;
            }

            // Percent is scaled before rounding, so the digit count applies to the shown
            // percentage.
            if (f == "p") value = _mul100(value);

            if(truncate)
            {
                // Truncating first drops extra decimals without rounding, so the later rounding
                // leaves 1.239 at 1.23 with two digits.
                value = Utils.toFixed(value, flength, true);
            }

            // Currency and percent format the absolute value because their patterns add the sign
            // themselves.
            var ret = (f == "c" || f == "p") ? DoubleExtends.toFixed(Math.Abs(value), flength) : DoubleExtends.toFixed(value, flength);

            if (trim || f == "g"){
                if (ret.IndexOf(".") > -1)
                {
                    // Strips trailing zeros and then a dangling dot: 12.500 becomes 12.5 and
                    // 12.000 becomes 12.
                    ret = Regex.Replace(ret, @"(\.[0-9]*?)0+$", "$1", RegexOptions.Singleline);
                    ret = Regex.Replace(ret, @"\.$", "", RegexOptions.Singleline);
                }
            }

            if (decimalsString != ".") ret = ret.Replace(".", decimalsString);

            if (commasString != null){
                if (f == "n" || f == "c" || f == "p"){
                    var di = ret.IndexOf(decimalsString);
                    // The lookahead inserts a separator before each run of three digits counted
                    // from the end, and only in the integer part: 1234567.891 becomes
                    // 1,234,567.891.
                    ret = di > -1 ?  Regex.Replace(ret.Substring(0, di), @"\B(?=(\d\d\d)+(?!\d))", commasString, RegexOptions.Singleline) + ret.Substring(di) :
                       Regex.Replace(ret, @"\B(?=(\d\d\d)+(?!\d))", commasString, RegexOptions.Singleline);
                }
            }

            if (f == "c")
                ret = ((tDecimalsSymbolPattern)numberFixData["currency"]).pattern[value < 0 ? 0 : 1].Replace("n", ret).Replace("$", symbolString);

            if (f == "p")
                ret = ((tPatternEmpty)numberFixData["percent"]).pattern[value < 0 ? 0 : 1].Replace("n", ret);

            return ret;
        }

        /// <summary>
        /// Multiplies by 100 by moving the decimal point in the text form instead of using
        /// arithmetic. For example, 0.1234 becomes 0123400, then 012.3400, which parses as 12.34. A
        /// whole number only gains two zeros.
        /// </summary>
        private static double _mul100(double n)
        {
            var str = n.ToString();
            var idx = str.IndexOf(".");

            if (idx < 0){
                str = str + "00";
            }
            else{
                idx = idx + 2;
                str = str.Replace(".", "") + "00";
                str = str.Substring(0, idx) + "." + str.Substring(idx);
            }
            return double.Parse(str);
        }
    }
}
