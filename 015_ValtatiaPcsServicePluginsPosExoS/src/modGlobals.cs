/*
 * Reads named task parameters out of a string-to-string dictionary and converts them to typed
 * values, and also truncates strings. Most value types have a pair of readers: the required form
 * throws ApplicationException when the key is missing, and the form taking a default returns that
 * default instead. Both forms throw ApplicationException when a present value cannot be parsed, so
 * a default never covers bad text. The nullable readers return null for a missing key. No state is
 * kept between calls, and key matching follows whatever comparer the caller's dictionary was built
 * with.
 */
namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The class has no fields, so every result depends only on the arguments. A null dictionary
    /// fails at the first ContainsKey call with NullReferenceException, and a null key makes
    /// ContainsKey throw ArgumentNullException.
    /// </summary>
    static class modGlobals
    {
        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a string.
        /// </summary>
        public static string GetParamString(Dictionary<string, string> dicParameters, string strParam)
        {
            // The stored value is returned as it is, with no trimming, so an empty string counts
            // as supplied and is returned as empty.
            if (dicParameters.ContainsKey(strParam))
            {
                return dicParameters[strParam];
            }
            else
            {
                throw new ApplicationException(String.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a string.
        /// </summary>
        public static string GetParamString(Dictionary<string, string> dicParameters, string strParam, string strDefault)
        {
            // The default is used only when the key is absent. A present but empty value is
            // returned as an empty string, not replaced by strDefault.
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
        /// Gets a task paramter from the supplied hashtable as a long.
        /// </summary>
        public static long GetParamLong(Dictionary<string, string> dicParameters, string strParam)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                long lngResult;

                // long.TryParse uses the current culture with integer style, so leading or
                // trailing whitespace and a sign are accepted. Text such as "1,000", "12.0", "" or
                // a number outside the long range fails and throws.
                if (long.TryParse(dicParameters[strParam], out lngResult))
                {
                    return lngResult;
                }
                else
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                throw new ApplicationException(String.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a long.
        /// </summary>
        public static long GetParamLong(Dictionary<string, string> dicParameters, string strParam, long lngDefault)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                long lngResult;

                // A present value that fails to parse throws rather than falling back to
                // lngDefault; for example, {"Batch": "abc"} throws even when a default is given.
                if (long.TryParse(dicParameters[strParam], out lngResult))
                {
                    return lngResult;
                }
                else
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                return lngDefault;
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a long?.
        /// </summary>
        public static long? GetParamLongNull(Dictionary<string, string> dicParameters, string strParam)
        {
            // Unlike GetParamIntNull and GetParamDateNull, an empty value is treated the same as a
            // missing key. For example, {"Id": ""} gives null and {"Id": "x"} throws.
            if (dicParameters.ContainsKey(strParam) && !string.IsNullOrEmpty(dicParameters[strParam]))
            {
                long lngResult;

                if (long.TryParse(dicParameters[strParam], out lngResult))
                {
                    return lngResult;
                }
                else
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a int.
        /// </summary>
        public static int GetParamInt(Dictionary<string, string> dicParameters, string strParam)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                int intResult;

                // int.TryParse rejects values outside the int range, so "3000000000" throws here
                // even though GetParamLong would accept it.
                if (int.TryParse(dicParameters[strParam], out intResult))
                {
                    return intResult;
                }
                else
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                throw new ApplicationException(String.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a int.
        /// </summary>
        public static int GetParamInt(Dictionary<string, string> dicParameters, string strParam, int intDefault)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                int intResult;

                if (int.TryParse(dicParameters[strParam], out intResult))
                {
                    return intResult;
                }
                else
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                return intDefault;
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a int?.
        /// </summary>
        public static int? GetParamIntNull(Dictionary<string, string> dicParameters, string strParam)
        {
            // An empty value is not treated as absent here: "" fails int.TryParse and throws, and
            // only a missing key yields null.
            if (dicParameters.ContainsKey(strParam))
            {
                int intResult;

                if (int.TryParse(dicParameters[strParam], out intResult))
                {
                    return intResult;
                }
                else
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a short.
        /// </summary>
        public static short GetParamShort(Dictionary<string, string> dicParameters, string strParam)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                short shtResult;

                // short covers only -32768 to 32767, so a value such as "40000" fails the parse
                // and throws.
                if (short.TryParse(dicParameters[strParam], out shtResult))
                {
                    return shtResult;
                }
                else
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                throw new ApplicationException(String.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a short.
        /// </summary>
        public static short GetParamShort(Dictionary<string, string> dicParameters, string strParam, short shtDefault)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                short shtResult;

                if (short.TryParse(dicParameters[strParam], out shtResult))
                {
                    return shtResult;
                }
                else
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                return shtDefault;
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a boolean.  
        /// Correctly handles boolean values entered in several different forms.
        /// </summary>
        public static bool GetParamBool(Dictionary<string, string> dicParameters, string strParam)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                string strValue;

                // Lower-casing makes the match case-insensitive, so "YES" and "True" are both
                // accepted. ToLower follows the current culture, and a null value stored under the
                // key throws NullReferenceException here.
                strValue = dicParameters[strParam].ToLower();

                // Ten spellings are recognised, five true and five false, and nothing is trimmed,
                // so " yes" or "on" falls through to the invalid-value exception.
                if (strValue == "y"
                    || strValue == "yes"
                    || strValue == "t"
                    || strValue == "true"
                    || strValue == "1")
                {
                    return true;
                }
                else if (strValue == "n"
                    || strValue == "no"
                    || strValue == "f"
                    || strValue == "false"
                    || strValue == "0")
                {
                    return false;
                }
                else
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                throw new ApplicationException(String.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a boolean.  
        /// Correctly handles boolean values entered in several different forms.
        /// </summary>
        public static bool GetParamBool(Dictionary<string, string> dicParameters, string strParam, bool blnDefault)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                string strValue;

                // The same ten spellings and rules apply as in the required form. blnDefault is
                // reached only for a missing key, never for unrecognised text.
                strValue = dicParameters[strParam].ToLower();

                if (strValue == "y"
                    || strValue == "yes"
                    || strValue == "t"
                    || strValue == "true"
                    || strValue == "1")
                {
                    return true;
                }
                else if (strValue == "n"
                    || strValue == "no"
                    || strValue == "f"
                    || strValue == "false"
                    || strValue == "0")
                {
                    return false;
                }
                else
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                return blnDefault;
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as an enum.
        /// </summary>
        public static T GetParamEnum<T>(Dictionary<string, string> dicParameters, string strParam)
            where T : struct
        {
            T tEnum = default(T);

            if (dicParameters.ContainsKey(strParam))
            {
                // Enum.TryParse matches member names case-sensitively and also accepts numeric
                // text, including numbers with no defined member. For example, "99" returns (T)99
                // without error, and comma-separated names combine as flags. If T is a struct that
                // is not an enum, the call throws ArgumentException instead of returning false.
                if (Enum.TryParse<T>(dicParameters[strParam], out tEnum))
                {
                    return tEnum;
                }
                else
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                throw new ApplicationException(String.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as an enum.
        /// </summary>
        public static T GetParamEnum<T>(Dictionary<string, string> dicParameters, string strParam, T tDefault)
            where T : struct
        {
            T tEnum = default(T);

            if (dicParameters.ContainsKey(strParam))
            {
                // Parsing follows the same rules as the required form. tDefault is returned only
                // when the key is missing, not when the text is unrecognised.
                if (Enum.TryParse<T>(dicParameters[strParam], out tEnum))
                {
                    return tEnum;
                }
                else
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }
            }
            else
            {
                return tDefault;
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a DateTime.
        /// </summary>
        public static DateTime GetParamDate(Dictionary<string, string> dicParameters, string strParam)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                DateTime dtmResult;

                // DateTime.TryParse uses the current culture, so the day and month order of a
                // numeric date depends on the machine's settings. A value with no time part parses
                // to midnight.
                if (!DateTime.TryParse(dicParameters[strParam], out dtmResult))
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }

                return dtmResult;
            }
            else
            {
                throw new ApplicationException(String.Format("Required task parameter \"{0}\" was not supplied.", strParam));
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a DateTime?.
        /// </summary>
        public static DateTime? GetParamDateNull(Dictionary<string, string> dicParameters, string strParam)
        {
            // A missing key yields null, but a present empty string fails the parse and throws,
            // unlike GetParamLongNull, which maps empty to null.
            if (dicParameters.ContainsKey(strParam))
            {
                DateTime dtmResult;

                if (!DateTime.TryParse(dicParameters[strParam], out dtmResult))
                {
                    throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                }

                return dtmResult;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a task paramter from the supplied hashtable as a List&lt;long&gt;?.
        /// </summary>
        public static List<long> GetParamListLongNull(Dictionary<string, string> dicParameters, string strParam)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                string[] strValue;
                long lngValue;
                List<long> lstLong;

                // The split is on commas only, with no trimming. long.TryParse tolerates
                // surrounding whitespace, so "1, 2, 3" gives [1, 2, 3]. Duplicates are kept in
                // their original order.
                strValue = dicParameters[strParam].Split(new char[] { ',' });
                lstLong = new List<long>();

                // Any empty piece, such as one from "1,,2", a trailing comma or a value of "",
                // fails the parse and throws. A returned list therefore always holds at least one
                // number.
                foreach (string strItem in strValue)
                {
                    if (long.TryParse(strItem, out lngValue))
                    {
                        lstLong.Add(lngValue);
                    }
                    else
                    {
                        throw new ApplicationException(String.Format("Task parameter \"{0}\" has an invalid value.", strParam));
                    }
                }

                return lstLong;
            }
            else
            {
                // Null signals a missing key and stays distinct from a supplied list, because this
                // method cannot return an empty list.
                return null;
            }
        }

        /// <summary>
        /// Cuts strValue to its first intMaxLength UTF-16 characters and returns shorter or equal
        /// strings unchanged; for example, ("ABCDEF", 4) gives "ABCD" and ("AB", 4) gives "AB". A
        /// null strValue throws NullReferenceException, and a negative intMaxLength makes Substring
        /// throw ArgumentOutOfRangeException. The cut counts UTF-16 code units, so it can split a
        /// surrogate pair.
        /// </summary>
        public static string Limit(string strValue, int intMaxLength)
        {
            if (strValue.Length > intMaxLength)
            {
                return strValue.Substring(0, intMaxLength);
            }
            else
            {
                return strValue;
            }
        }
    }
}
