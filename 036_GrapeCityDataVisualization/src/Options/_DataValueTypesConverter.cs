/*
 * Converts a JSON value into a list of DataValueType. Each element is delegated to
 * _DataValueTypeConverter through Chart._ArrayConverter._toArrayOption, so scalar and array
 * handling both follow that helper.
 */
using GrapeCity.DataVisualization.Chart;
using System.Collections.Generic;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
    public class _DataValueTypesConverter : Chart._JsonDeserializerConverter<List<DataValueType>>
    {
        public _DataValueTypesConverter(bool strictMode) : base(strictMode)
        {
        }

        public override List<DataValueType> _fromJson(JsonElement json, Chart._JsonDeserializerSettings option)
        {
            if (!json._notUndefinedOrNull())
            {
                // Null or undefined input gives a one-element list holding null, not an empty
                // list.
                return new List<DataValueType>{ null };
            }
            return Chart._ArrayConverter._toArrayOption(json, option, null, _convertValue, false);
        }
        
        private DataValueType _convertValue(JsonElement element, Chart._JsonDeserializerSettings settings)
        {
            // A fresh element converter is created for each element and reuses this converter's
            // strict flag.
            return new _DataValueTypeConverter(_strictMode)._fromJson(element, settings);
        }
    }
}
