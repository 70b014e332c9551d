/*
 * Converts string values from a task parameter dictionary into typed settings for the config
 * classes. Required readers throw ApplicationException when a key is missing or its value cannot
 * be converted, while optional readers return a caller-supplied default or null. The optional
 * readers differ on bad input: GetOptionalParamInt swallows an unparsable value, whereas
 * GetNonRequiredParamInt and the defaulted GetParamBool throw on it. Array and dictionary values
 * are parsed as JSON.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Valtatia.PcsServicePlugins.Syrelix.Config;

public static class ParamsHelper
{
    /// <summary>
    /// Method to get a REQUIRED string parameter from the sent dictionary,
    /// but throws an exception if not present
    /// </summary>
    public static string GetParamString(Dictionary<string, string> dicParameters, string strParam)
    {
        // Only absence throws; a present empty string is returned as it is.
        if (dicParameters.TryGetValue(strParam, out var value))
        {
            return value;
        }

        throw new ApplicationException("Required task parameter '" + strParam + "' was not supplied.");
    }

    public static string[] GetParamArray(Dictionary<string, string> dicParameters, string strParam)
    {
        if (dicParameters.TryGetValue(strParam, out var value))
        {
            // Every '|' in the value becomes ',' before JSON parsing, so ["A"|"B"] reads as the
            // two-item array A, B. A missing key gives an empty array.
            value = value.Replace('|', ',');
            return JsonSerializer.Deserialize<string[]>(value);
        }

        return Array.Empty<string>();
    }

    public static string GetOptionalParamString(Dictionary<string, string> dicParameters, string strParam, string defaultValue)
    {
        if (!dicParameters.TryGetValue(strParam, out var value))
        {
            return defaultValue;
        }

        return value;
    }

    public static int GetOptionalParamInt(Dictionary<string, string> dicParameters, string strParam, int defaultValue)
    {
        if (dicParameters.ContainsKey(strParam))
        {
            // A key that is present but not an integer, such as "abc", returns the default rather
            // than throwing.
            if (int.TryParse(dicParameters[strParam], out var result))
            {
                return result;
            }
        }

        return defaultValue;
    }

    public static int? GetNonRequiredParamInt(Dictionary<string, string> dicParameters, string strParam)
    {
        // Null, empty or whitespace values count as absent and return null. Any other value must
        // parse, or the call throws.
        if (dicParameters.ContainsKey(strParam) && !String.IsNullOrWhiteSpace(dicParameters[strParam]))
        {
            if (int.TryParse(dicParameters[strParam], out var intValue))
            {
                return intValue;
            }

            throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
        }
        return null;
    }

    /// <summary>
    /// Method to get a REQUIRED integer parameter from the sent dictionary,
    /// but throws an exception if not present
    /// </summary>
    public static int GetParamInt(Dictionary<string, string> dicParameters, string strParam)
    {
        // Parsing uses int.TryParse with the current culture, so "12" gives 12, while "12.0" or an
        // empty value throws the invalid-value exception.
        if (dicParameters.ContainsKey(strParam))
        {
            if (int.TryParse(dicParameters[strParam], out var intValue))
            {
                return intValue;
            }

            throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
        }
        else
        {
            throw new ApplicationException(string.Format("Required task parameter \"{0}\" was not supplied.", strParam));
        }
    }

    /// <summary>
    /// Method to get a REQUIRED bool parameter from the sent dictionary,
    /// but throws an exception if not present
    /// </summary>
    public static bool GetParamBool(Dictionary<string, string> dicParameters, string strParam)
    {
        if (dicParameters.ContainsKey(strParam))
        {
            // The value is lowercased first, so "YES" and "True" match. Any other text, including
            // an empty string, throws.
            string strValue = dicParameters[strParam].ToLower();

            switch (strValue)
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

                default:
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
            }
        }
        else
        {
            throw new ApplicationException(string.Format("Required task parameter \"{0}\" was not supplied.", strParam));
        }
    }

    /// <summary>
    /// Method to get an OPTIONAL bool parameter from the sent dictionary.
    /// If not present, the sent default will be returned.
    /// </summary>
    public static bool GetParamBool(Dictionary<string, string> dicParameters, string strParam, bool blnDefault)
    {
        // Only an absent key yields the default; a present value outside the yes/no tokens throws
        // instead of falling back.
        if (dicParameters.TryGetValue(strParam, out var value))
        {
            string strValue = value.ToLower();

            switch (strValue)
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

                default:
                    throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
            }
        }
        else
        {
            return blnDefault;
        }
    }

    public static Dictionary<string, int> GetOptionalParamDictionary(Dictionary<string, string> dicParameters, string strParam, Dictionary<string, int> defaultValue)
    {
        // The value must be a JSON object with integer values, for example {"Dairy":1,"Meat":4}.
        // When the key is absent, the caller's default instance is returned unchanged.
        if (dicParameters.TryGetValue(strParam, out var value))
        {
            return JsonSerializer.Deserialize<Dictionary<string, int>>(value);
        }

        return defaultValue;
    }
}
