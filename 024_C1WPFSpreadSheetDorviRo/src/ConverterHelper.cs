/*
 * Holds named values and converts them to and from one string of key=value pairs joined by
 * semicolons. Parsed values come back as strings, so a round trip does not keep their original
 * types.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Globalization;
using System.Text;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Key/value dictionary that converts to and from a delimited string.
    /// </summary>
    internal class ConverterHelper : Dictionary<string, object>
    {
        #region fields

        private const char delim = ';';
        private const char pair_delim = '=';

        #endregion fields

        #region public methods

        /// <summary>
        /// Values are formatted with the invariant culture, so numbers use '.' as the decimal
        /// separator in any culture. A key or value that contains ';' or '=' will not parse back as
        /// the same pair.
        /// </summary>
        public string ConvertToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in this)
            {
                if (sb.Length > 0) sb.Append(delim); //if not first one add delim
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}{1}{2}", pair.Key, pair_delim, pair.Value); //add new pair to string
            }
            return sb.ToString();
        }

        /// <summary>
        /// Null gives null; any other input, even an empty string, gives a dictionary. Pieces
        /// without exactly one '=' are skipped, and a repeated key makes Dictionary.Add throw.
        /// </summary>
        public static ConverterHelper ParseString(string s)
        {
            ConverterHelper result = null;
            if (s != null)
            {
                string[] ss = s.Split(delim);
                if (ss != null && ss.Length > 0)
                {
                    result = new ConverterHelper();
                    foreach (string pair in ss)
                    {
                        string[] p = pair.Split(pair_delim);
                        if (p != null && p.Length == 2)
                            result.Add(p[0], p[1]);
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
