using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Tests and conversions of a data value (a number, text, true/false or date), as the converted
    /// code calls them on the value.
    /// </summary>
    public static class _DataValueTypeExtension
    {
        public static DataValueType asDataValue(this object value) => _DataValueTypeUtil._createDataValueType(value);

        public static bool _isNull(this DataValueType value) => value == null || value.Value == null;
        public static bool _isBool(this DataValueType value) => value != null && value.Type == DataValueTypes.Boolean;
        public static bool _toBool(this DataValueType value) => _DataValueTypeUtil._toBoolean(value);
        public static bool isNumber(this DataValueType value) => value != null && value.Type == DataValueTypes.Number;
        public static bool isDateTime(this DataValueType value) => value != null && value.Type == DataValueTypes.Date;

        /// <summary>
        /// A data value has no date-only kind (its kinds are number, text, true/false and date-time),
        /// so no value is date-only.
        /// </summary>
        public static bool isDateOnly(this DataValueType value) => false;

        public static bool dateCheckMethod(this DataValueType value) => value != null && value.Type == DataValueTypes.Date;
        public static Date dateCast(this DataValueType value) => (Date)value;

        public static bool? _boolOrNull(this DataValueType value) => value != null && value.Type == DataValueTypes.Boolean ? (bool?)(bool)value.Value : null;
        public static double? _numberOrNull(this DataValueType value) => value != null && value.Type == DataValueTypes.Number ? (double?)value.valueOf() : null;
        public static string _stringOrNull(this DataValueType value) => value != null && value.Type == DataValueTypes.String ? value.toString() : null;
        public static Date _dateOrNull(this DataValueType value) => value != null && value.Type == DataValueTypes.Date ? (Date)value : null;

        /// <summary>
        /// The plain value inside (a number, text, true/false or date), or null.
        /// </summary>
        public static object _toExactOrNull(this DataValueType value) => value == null ? null : value.Value;

        public static bool _equalsValue(this DataValueType value, object other) => DataValueType.Equals(value, asDataValue(other));
    }
}
