using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A value made fit for a property or field before it is set: null stays null, a value of the
    /// member's type stays as it is, text or a number becomes an enum member, a plain value becomes
    /// a data value, and other simple values are converted to the member's type.
    /// </summary>
    public static partial class _NativeExtension
    {
        /// <summary>
        /// The names of an item's properties, leaving out those whose value is an array, an object
        /// (a date is kept) or null, as asked.
        /// </summary>
        public static List<string> properties(object obj, bool? excludeArray, bool? excludeObject, bool? excludeNull)
        {
            return properties(obj).filter(name =>
            {
                object value = getPropertyValue(obj, name);
                if (value == null)
                {
                    return excludeNull != true;
                }
                if (value is System.Collections.IList)
                {
                    return excludeArray != true;
                }
                if (Functions.TypeOf(value) == DataValueTypes.Object && !_AnyTypeExtension._isDate(value))
                {
                    return excludeObject != true;
                }
                return true;
            });
        }

        static object convertValueType(System.Reflection.PropertyInfo property, object value) => convertValueType(property.PropertyType, value);

        static object convertValueType(System.Reflection.FieldInfo field, object value) => convertValueType(field.FieldType, value);

        static object convertValueType(System.Type type, object value)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            var target = System.Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
            {
                if (value is string text)
                {
                    return System.Enum.Parse(target, text, true);
                }
                return System.Enum.ToObject(target, System.Convert.ToInt64(value, System.Globalization.CultureInfo.InvariantCulture));
            }
            if (target == typeof(DataValueType))
            {
                return _DataValueTypeUtil._createDataValueType(value);
            }
            if (value is System.IConvertible && typeof(System.IConvertible).IsAssignableFrom(target))
            {
                return System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
            }
            return value;
        }
    }
}
