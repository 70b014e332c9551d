/*
 * Reads a named property from a data item. It returns either a loose DataValueType or a value
 * narrowed to a bool, date, string or number, with null when the value does not fit.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _DataItemExtension
    {
        public static DataValueType _dataValue(this object item, string fieldName)
        {
            // Every typed reader below starts from this lookup.
            return _NativeExtension.getPropertyValue(item, fieldName).asDataValue();
        }

        public static bool? _boolValueOrNull(this object item, string fieldName)
        {
            return _DataItemExtension._dataValue(item, fieldName)._boolOrNull();
        }

        public static Date _dateValueOrNull(this object item, string fieldName, IDateStringParser dateStringParser)
        {
            DataValueType value = _DataItemExtension._dataValue(item, fieldName);
            // Only non-null string values go through the parser before _dateOrNull. Other values,
            // such as dates, reach it unparsed.
            if(value != null && Functions.TypeOf(value) == "string")
            {
                value = (DataValueType)dateStringParser._parseDate((string)value);
            }

            return value._dateOrNull();
        }

        public static string _stringValueOrNull(this object item, string fieldName)
        {
            return _DataItemExtension._dataValue(item, fieldName)._stringOrNull();
        }

        public static double? _numberValueOrNull(this object item, string fieldName)
        {
            return _DataItemExtension._dataValue(item, fieldName)._numberOrNull();
        }
    }
}
