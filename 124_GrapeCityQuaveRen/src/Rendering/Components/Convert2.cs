using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// Used to convert an extracted expression value to the declared property type.
    /// </summary>
    internal static class Convert2
    {

        /// <summary>
        /// Null and DBNull give the caller's default; same-type and object targets are returned
        /// unconverted.
        /// </summary>
        [DebuggerHidden]
        public static T ChangeType<T>(object value, T defval)
        {
            if (value == null || Equals(value, DBNull.Value))
                return defval; // default value

            var type = typeof(T);
            if (type == typeof(object))
                return (T)value;
            if (value.GetType() == type)
                return (T)value;
            var s = value as string;
            // Enums accept either a name string, parsed case-sensitively, or an underlying numeric
            // value.
            if (type.IsEnum)
            {
                if (s == null)
                    return (T)Enum.ToObject(type, value);
                return (T)Enum.Parse(type, s);
            }
            // Strings become Length through its string conversion; target types that are not IConvertible
            // use the type's TypeDescriptor converter.
            if (s != null)
            {
                if (type == typeof(Length))
                    return (T)(object)(Length)s;
                if (!typeof(IConvertible).IsAssignableFrom(type))
                    return (T)TypeDescriptor.GetConverter(type).ConvertFromString(s);
            }
            // Formats with the invariant culture so output does not depend on the current thread
            // culture.
            if (type == typeof(string))
                return (T)(object)Convert.ToString(value, CultureInfo.InvariantCulture);

            // general rule for IConvertible types
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture); //"normal" exception here if it fails
        }

    }
}
