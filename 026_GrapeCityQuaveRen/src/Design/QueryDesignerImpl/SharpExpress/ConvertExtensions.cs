using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
    internal static class ConvertExtensions
    {
        /// <summary>
        /// A value read from a request, as the given type: null stays null, a value of that type is
        /// kept, anything else goes through the type's converter (invariant culture).
        /// </summary>
        public static object ConvertTo(this object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            var converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertFrom(value.GetType()))
                return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
