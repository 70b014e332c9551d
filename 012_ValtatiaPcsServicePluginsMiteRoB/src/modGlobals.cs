/*
 * Reads typed task parameters from a string-to-string dictionary, turning a missing or unparseable
 * entry into an ApplicationException that names the parameter. Each type has two overloads.
 * Without a default, a missing key throws; with a default, a missing key returns that default. In
 * both, a key that is present but fails to parse throws, so a default never hides a bad value.
 * Lookups use whatever comparer the caller's dictionary was built with. The ParseXNoDefault
 * helpers instead report success as a bool and write to the ref argument only when parsing
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    internal static class modGlobals
    {
        /// <summary>
        /// Returns the stored text unchanged, with no trimming; an empty value is returned as is.
        /// </summary>
        public static string GetParamString(Dictionary<string, string> dicParameters, string strParam)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                return dicParameters[strParam];
            }
            else
            {
                // A missing key is an error here; the overload with strDefault makes the parameter
                // optional.
                throw new ApplicationException(string.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// The default applies only when the key is absent, not when its value is empty.
        /// </summary>
        public static string GetParamString(Dictionary<string, string> dicParameters, string strParam, string strDefault)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                return dicParameters[strParam];
            }
            else
            {
                return strDefault;
            }
        }

        /// <summary>
        /// long.TryParse uses the current culture and allows surrounding whitespace and a leading
        /// sign. For example, " 42 " gives 42, while "9223372036854775808" overflows and throws the
        /// invalid-value exception.
        /// </summary>
        public static long GetParamLong(Dictionary<string, string> dicParameters, string strParam)
        {
            long lngValue;
            if (dicParameters.ContainsKey(strParam))
            {
                // TryParse also rejects an empty value, so a key present with "" throws rather
                // than returning 0.
                if (long.TryParse(dicParameters[strParam], out lngValue))
                {
                    return lngValue;
                }
                else
                {
                    // An unparseable value never falls back; callers see the invalid-value
                    // message, which is distinct from the missing-parameter one.
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                throw new ApplicationException(string.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// A value that is present but unparseable still throws; lngDefault is used only for a
        /// missing key.
        /// </summary>
        public static long GetParamLong(Dictionary<string, string> dicParameters, string strParam, long lngDefault)
        {
            long lngValue;
            if (dicParameters.ContainsKey(strParam))
            {
                if (long.TryParse(dicParameters[strParam], out lngValue))
                {
                    return lngValue;
                }
                else
                {
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                return lngDefault;
            }
        }

        /// <summary>
        /// Out-of-range text fails here even where GetParamLong would accept it, so "3000000000"
        /// throws the invalid-value exception.
        /// </summary>
        public static int GetParamInt(Dictionary<string, string> dicParameters, string strParam)
        {
            int intValue;
            if (dicParameters.ContainsKey(strParam))
            {
                if (int.TryParse(dicParameters[strParam], out intValue))
                {
                    return intValue;
                }
                else
                {
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                throw new ApplicationException(string.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// intDefault covers only a missing key; "" or "12a" still throws.
        /// </summary>
        public static int GetParamInt(Dictionary<string, string> dicParameters, string strParam, int intDefault)
        {
            int intValue;
            if (dicParameters.ContainsKey(strParam))
            {
                if (int.TryParse(dicParameters[strParam], out intValue))
                {
                    return intValue;
                }
                else
                {
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                return intDefault;
            }
        }

        /// <summary>
        /// Accepts only -32768 to 32767, so "40000" throws the invalid-value exception.
        /// </summary>
        public static short GetParamShort(Dictionary<string, string> dicParameters, string strParam)
        {
            short shtValue;
            if (dicParameters.ContainsKey(strParam))
            {
                if (short.TryParse(dicParameters[strParam], out shtValue))
                {
                    return shtValue;
                }
                else
                {
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                throw new ApplicationException(string.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// shtDefault covers only a missing key; an out-of-range value still throws.
        /// </summary>
        public static short GetParamShort(Dictionary<string, string> dicParameters, string strParam, short shtDefault)
        {
            short shtValue;
            if (dicParameters.ContainsKey(strParam))
            {
                if (short.TryParse(dicParameters[strParam], out shtValue))
                {
                    return shtValue;
                }
                else
                {
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                return shtDefault;
            }
        }

        /// <summary>
        /// decimal.TryParse follows the current culture and allows group separators. Under en-US,
        /// "1,5" parses as 15, while a culture using a decimal comma gives 1.5.
        /// </summary>
        public static decimal GetParamDecimal(Dictionary<string, string> dicParameters, string strParam)
        {
            decimal decValue;
            if (dicParameters.ContainsKey(strParam))
            {
                if (decimal.TryParse(dicParameters[strParam], out decValue))
                {
                    return decValue;
                }
                else
                {
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                throw new ApplicationException(string.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// decDefault covers only a missing key; text that fails to parse still throws.
        /// </summary>
        public static decimal GetParamDecimal(Dictionary<string, string> dicParameters, string strParam, decimal decDefault)
        {
            decimal decValue;
            if (dicParameters.ContainsKey(strParam))
            {
                if (decimal.TryParse(dicParameters[strParam], out decValue))
                {
                    return decValue;
                }
                else
                {
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                return decDefault;
            }
        }

        /// <summary>
        /// The value is lowercased but not trimmed, so "YES" is true and " yes" throws. True is y,
        /// yes, t, true or 1; false is n, no, f, false or 0, since Conversions.ToString(0) yields
        /// "0".
        /// </summary>
        public static bool GetParamBool(Dictionary<string, string> dicParameters, string strParam)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                var strValue = dicParameters[strParam].ToLower();
                // The non-short-circuit | evaluates every comparison, but the result is the same
                // as with ||.
                if (Operators.CompareString(strValue, "y", false) == 0 | Operators.CompareString(strValue, "yes", false) == 0 | Operators.CompareString(strValue, "t", false) == 0 | Operators.CompareString(strValue, "true", false) == 0 | Operators.CompareString(strValue, "1", false) == 0)
                {
                    return true;
                }
                else if (Operators.CompareString(strValue, "n", false) == 0 | Operators.CompareString(strValue, "no", false) == 0 | Operators.CompareString(strValue, "f", false) == 0 | Operators.CompareString(strValue, "false", false) == 0 | Operators.CompareString(strValue, Conversions.ToString(0), false) == 0)
                {
                    return false;
                }
                else
                {
                    // Any other word, such as "on" or "off", is rejected.
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                throw new ApplicationException(string.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// Uses the same word sets as the overload above; blnDefault only covers a missing key, so
        /// an empty value still throws.
        /// </summary>
        public static bool GetParamBool(Dictionary<string, string> dicParameters, string strParam, bool blnDefault)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                var strValue = dicParameters[strParam].ToLower();
                if (Operators.CompareString(strValue, "y", false) == 0 | Operators.CompareString(strValue, "yes", false) == 0 | Operators.CompareString(strValue, "t", false) == 0 | Operators.CompareString(strValue, "true", false) == 0 | Operators.CompareString(strValue, "1", false) == 0)
                {
                    return true;
                }
                else if (Operators.CompareString(strValue, "n", false) == 0 | Operators.CompareString(strValue, "no", false) == 0 | Operators.CompareString(strValue, "f", false) == 0 | Operators.CompareString(strValue, "false", false) == 0 | Operators.CompareString(strValue, Conversions.ToString(0), false) == 0)
                {
                    return false;
                }
                else
                {
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                return blnDefault;
            }
        }

        /// <summary>
        /// Enum.TryParse&lt;T&gt; here is case-sensitive and accepts numeric text, including
        /// numbers that match no defined member, so "99" succeeds. A T that is a struct but not an
        /// enum makes it throw ArgumentException.
        /// </summary>
        public static T GetParamEnum<T>(Dictionary<string, string> dicParameters, string strParam)
            where T : struct
        {
            // TryParse overwrites this initial value, and it is never returned on failure.
            var tValue = default(T);
            if (dicParameters.ContainsKey(strParam))
            {
                if (Enum.TryParse<T>(dicParameters[strParam], out tValue))
                {
                    return tValue;
                }
                else
                {
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                throw new ApplicationException(string.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// Parses the same way as the overload above; tDefault is returned only when the key is
        /// absent.
        /// </summary>
        public static T GetParamEnum<T>(Dictionary<string, string> dicParameters, string strParam, T tDefault)
            where T : struct
        {
            var tValue = default(T);
            if (dicParameters.ContainsKey(strParam))
            {
                if (Enum.TryParse<T>(dicParameters[strParam], out tValue))
                {
                    return tValue;
                }
                else
                {
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                return tDefault;
            }
        }

        /// <summary>
        /// Splits on commas and trims each piece, so "1, 2 ,3" gives [1, 2, 3] in order, with
        /// duplicates kept. One bad item throws and discards the whole list.
        /// </summary>
        public static List<int> GetParamListInt(Dictionary<string, string> dicParameters, string strParam)
        {
            List<int> lstValueInt = new List<int>();
            if (dicParameters.ContainsKey(strParam))
            {
                // Split without options keeps empty entries, so "" or "1,2," produces a blank item
                // that fails to parse and throws.
                string[] lstValues = dicParameters[strParam].Split(',');
                int intValue;
                for (int i = 0, loopTo = lstValues.Length - 1; i <= loopTo; i++)
                {
                    if (int.TryParse(lstValues[i].Trim(), out intValue))
                    {
                        lstValueInt.Add(intValue);
                    }
                    else
                    {
                        throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                    }
                }

                return lstValueInt;
            }
            else
            {
                throw new ApplicationException(string.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// When the key is missing, lstDefault itself is returned rather than a copy, so later
        /// changes to the result change the caller's list.
        /// </summary>
        public static List<int> GetParamListInt(Dictionary<string, string> dicParameters, string strParam, List<int> lstDefault)
        {
            List<int> lstValueInt = new List<int>();
            if (dicParameters.ContainsKey(strParam))
            {
                string[] lstValues = dicParameters[strParam].Split(',');
                int intValue;
                for (int i = 0, loopTo = lstValues.Length - 1; i <= loopTo; i++)
                {
                    if (int.TryParse(lstValues[i].Trim(), out intValue))
                    {
                        lstValueInt.Add(intValue);
                    }
                    else
                    {
                        throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                    }
                }

                return lstValueInt;
            }
            else
            {
                return lstDefault;
            }
        }

        /// <summary>
        /// Unlike GetParamEnum, this ignores case. On failure tValue keeps whatever the caller put
        /// in it, so a preset value serves as the fallback.
        /// </summary>
        public static bool ParseEnumNoDefault<T>(string strValue, ref T tValue)
            where T : struct
        {
            var tNewValue = default(T);
            if (Enum.TryParse<T>(strValue, true, out tNewValue))
            {
                tValue = tNewValue;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// intValue is written only on success; "abc" returns false and leaves it unchanged.
        /// </summary>
        public static bool ParseIntegerNoDefault(string strValue, ref int intValue)
        {
            int intNewValue;
            if (int.TryParse(strValue, out intNewValue))
            {
                intValue = intNewValue;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the same pattern for short: "40000" is out of range, so it returns false and
        /// sntValue is kept.
        /// </summary>
        public static bool ParseShortNoDefault(string strValue, ref short sntValue)
        {
            short sntNewValue;
            if (short.TryParse(strValue, out sntNewValue))
            {
                sntValue = sntNewValue;
                return true;
            }
            else
            {
                return false;
            }
        }
    }

}
