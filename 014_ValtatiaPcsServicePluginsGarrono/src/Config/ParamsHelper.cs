/*
 * Turns raw string task parameters into typed values. The required getters throw an
 * ApplicationException when a key is missing. The optional getters return null or a
 * caller-supplied default instead. Boolean text is matched against a fixed, case-insensitive set
 * of tokens. Array and dictionary values are parsed as JSON with System.Text.Json.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Valtatia.PcsServicePlugins.Garronor.Config
{
    public static class ParamsHelper
    {
        /// <summary>
        /// Returns the stored text unchanged, so a key that is present with an empty value yields
        /// an empty string rather than an exception.
        /// </summary>
        public static string GetParamString(Dictionary<string, string> dicParameters, string strParam)
        {
            if (dicParameters.TryGetValue(strParam, out string value))
            {
                return value;
            }

            throw new ApplicationException("Required task parameter '" + strParam + "' was not supplied.");
            
        }

        /// <summary>
        /// The value must be a JSON array of strings, such as ["a","b"]. Malformed JSON makes
        /// JsonSerializer throw a JsonException rather than an ApplicationException.
        /// </summary>
        public static string[] GetParamArray(Dictionary<string, string> dicParameters, string strParam)
        {
            if (dicParameters.TryGetValue(strParam, out string value))
            {
                return JsonSerializer.Deserialize<string[]>(value);
            }

            throw new ApplicationException("Required task parameter '" + strParam + "' was not supplied.");
        }
        
        /// <summary>
        /// Never throws for a missing key, because TryGetValue leaves value as null when the lookup
        /// fails.
        /// </summary>
        public static string GetNonRequiredParamString(Dictionary<string, string> dicParameters, string strParam)
        {
            string value;
            dicParameters.TryGetValue(strParam, out value);

            // Missing parameters will return null.
            return value;
        }

        public static int? GetNonRequiredParamInt(Dictionary<string, string> dicParameters, string strParam)
        {
            // A whitespace-only value counts as absent here and returns null, whereas GetParamInt
            // treats the same value as invalid and throws.
            if (dicParameters.ContainsKey(strParam) && !string.IsNullOrWhiteSpace(dicParameters[strParam]))
            {
                if (int.TryParse(dicParameters[strParam], out int intParam))
                {
                    return intParam;
                }
                throw new ApplicationException("Task parameter \"" + strParam + "\" has an invalid value.");
            }

            return null;
        }

        /// <summary>
        /// Throws for both a missing key and an unparsable value, using different messages so the
        /// two cases can be told apart. For example "12" yields 12, while "" or "12.5" throws.
        /// </summary>
        public static int GetParamInt(Dictionary<string, string> dicParameters, string strParam)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                if (int.TryParse(dicParameters[strParam], out int intParam))
                {
                    return intParam;
                }
                throw new ApplicationException("Task parameter \"" + strParam + "\" has an invalid value.");
            }
            throw new ApplicationException("Required task parameter \"" + strParam + "\" was not supplied.");
        }

        public static bool GetParamBool(Dictionary<string, string> dicParameters, string strParam)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                // Lower-casing makes the match case-insensitive, so "YES", "True" and "T" all map
                // to true. Any other text, including an empty string, falls through to the throw.
                switch (dicParameters[strParam].ToLower())
                {
                    case "yes":
                    case "true":
                    case "1":
                    case "t":
                    case "y":
                        return true;
                    case "no":
                    case "false":
                    case "0":
                    case "f":
                    case "n":
                        return false;
                }
                throw new ApplicationException("Task parameter \"" + strParam + "\" has an invalid value.");
            }
            throw new ApplicationException("Required task parameter \"" + strParam + "\" was not supplied.");
        }                

        /// <summary>
        /// The default applies only when the key is missing. A present but unrecognised value such
        /// as "maybe" still throws rather than returning blnDefault.
        /// </summary>
        public static bool GetParamBool(Dictionary<string, string> dicParameters, string strParam, bool blnDefault)
        {
            if (dicParameters.ContainsKey(strParam))
            {
                switch (dicParameters[strParam].ToLower())
                {
                    case "yes":
                    case "true":
                    case "1":
                    case "t":
                    case "y":
                        return true;
                    case "no":
                    case "false":
                    case "0":
                    case "f":
                    case "n":
                        return false;
                }
                throw new ApplicationException("Task parameter \"" + strParam + "\" has an invalid value.");
            }

            return blnDefault;                        
        }

        public static Dictionary<string, int> GetParamStringDictionary(Dictionary<string, string> dicParameters, string strParam, Dictionary<string, int> defaultValue = null)
        {
            // A non-null default is returned before the parameters are consulted at all. The JSON
            // in dicParameters is then ignored, even when the key is present.
            if (defaultValue != null)
            {
                return defaultValue;
            }
            
            // Malformed JSON or non-integer values make JsonSerializer throw a JsonException
            // rather than the ApplicationException below.
            if (dicParameters.TryGetValue(strParam, out string value))
            {
                // Parse the JSON string into a dictionary.
                return JsonSerializer.Deserialize<Dictionary<string, int>>(value);
            }

            throw new ApplicationException("Required task parameter '" + strParam + "' was not supplied or was not in the expected format.");
        }
    }
}
