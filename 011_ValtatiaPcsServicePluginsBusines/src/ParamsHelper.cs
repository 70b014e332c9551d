/*
 * Pulls typed task settings from a string-keyed parameter dictionary, and the config constructors
 * use it to fill their properties. Required lookups throw ApplicationException when a key is
 * absent or its text cannot be converted, so a bad configuration fails during construction.
 * Optional lookups return the caller's default instead.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public static class ParamsHelper
{
    public static string GetParamString(Dictionary<string, string?> dicParameters, string strParam)
    {
        string strValue;
        // Only an absent key throws; a key that is present with an empty value is returned as is.
        if (dicParameters.TryGetValue(strParam, out strValue))
        {
            return Conversions.ToString(strValue);
        }
        throw (new ApplicationException(string.Format("Required task parameter '{0}' was not supplied.", strParam)));
    }

    public static string GetOptionalParamString(Dictionary<string, string?> dicParameters, string strParam,
        string strDefault)
    {
        string strValue;
        if (dicParameters.TryGetValue(strParam, out strValue))
        {
            return Conversions.ToString(strValue);
        }
        return strDefault;
    }

    public static int GetOptionalParamInt(Dictionary<string, string> dicParameters, string strParam, int intDefault)
    {
        int intValue;

        // Absence and unparsable text both yield intDefault: "abc" or "2147483648" (beyond Int32)
        // gives the default, while "12" gives 12.
        if (dicParameters.ContainsKey(strParam) && Int32.TryParse(dicParameters[strParam], out intValue))
        {
            return intValue;
        }

        return intDefault;
    }

    public static int GetParamInt(Dictionary<string, string?> dicParameters, string strParam)
    {
        if (dicParameters.ContainsKey(strParam))
        {
            int intValue;
            // The two failures have separate messages: a missing key says 'not supplied', and text
            // that TryParse rejects, such as "7.5", says 'invalid value'.
            if (Int32.TryParse(dicParameters[strParam], out intValue))
            {
                return intValue;
            }
            throw (new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam)));
        }
        throw (new ApplicationException(string.Format("Required task parameter \"{0}\" was not supplied.", strParam)));
    }

    public static bool GetParamBool(Dictionary<string, string> dicParameters, string strParam, bool blnDefault)
    {
        if (dicParameters.ContainsKey(strParam))
        {
            // Lower-casing makes the match case-insensitive, so "Yes" gives true. Unrecognised
            // text, even an empty string, throws, and blnDefault applies only when the key is
            // absent.
            string strValue = dicParameters[strParam].ToLower();
            switch (strValue)
            {
                case "y":
                case "yes":
                case "t":
                case "true":
                case "1":
                    return true;
                case "n":
                case "no":
                case "f":
                case "false":
                case "0":
                    return false;
                default:
                    throw (new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.",
                        strParam)));
            }
        }

        return blnDefault;
    }
}
