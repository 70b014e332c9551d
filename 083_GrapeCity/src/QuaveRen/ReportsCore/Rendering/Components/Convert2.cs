using System;
using System.ComponentModel;
using System.Globalization;
using ValueUnits = GrapeCity.QuaveRen.Extensibility.Definition.Components.Length;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal static class Convert2
    {
        /// <summary>
        /// Null and DBNull both yield defval, so callers cannot tell a missing value from one equal
        /// to the default.
        /// </summary>
        public static T ChangeType<T>(object value, T defval)
        {
            if (value == null || Object.Equals(value, DBNull.Value))
                return defval;
            Type requiredType = typeof(T);
            if (requiredType == typeof(object))
                return (T)value;
            // Checks the exact runtime type only; a derived type goes on to the conversions below.
            if (value.GetType() == requiredType)
                return (T)value; //If we have the return type require, return it.
            var strValue = value as string;
            if (requiredType.IsEnum)
            {
                // Non-string values map by numeric value, so 2 becomes the member with value 2
                // even if undefined.
                if (strValue == null)
                    return (T)Enum.ToObject(requiredType, value);
                return (T)Enum.Parse(requiredType, strValue);
            }
            //Try to parse
            if (strValue != null)
            {
                // Strings convert to a length through its explicit string conversion rather than
                // through Convert.
                if (requiredType == typeof(ValueUnits))
                    return (T)(object)(ValueUnits)strValue;
                //Just parse, if value is not IConvertible, leave it to next chance where ChangeType works.
                if (!(value is IConvertible))
                {
                    //Try conver from string
                    var converter = TypeDescriptor.GetConverter(requiredType);
                    // Unreachable for string input, since string implements IConvertible; strings
                    // fall through to Convert.ChangeType.
                    return (T)converter.ConvertFromString(strValue);
                }
            }            
            //For IConvertible, accept objects implements Convert only.
            //For example: we do not want ChangeType( "17F28D74-294F-4872-BFBF-E2B1A992BED3" , Guid.Empty );
            //to succeed.
            if (requiredType == typeof(string))
                return (T)(object)Convert.ToString(value, CultureInfo.InvariantCulture);//Most of time we need a string.
            // Uses invariant culture, so "1.5" parses as one and a half regardless of the
            // machine's locale.
            return (T)Convert.ChangeType(value, requiredType, CultureInfo.InvariantCulture);
        }
    }

}
