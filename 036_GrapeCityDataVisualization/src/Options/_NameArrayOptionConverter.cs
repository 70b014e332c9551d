/*
 * Reads a list of names from an array, a comma-separated string or a single other value. Array
 * elements and single values are converted to strings with _StringConverter.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Options
{
    public class _NameArrayOptionConverter : _JsonDeserializerConverter<List<string>>
    {
        public _NameArrayOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override List<string> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json.IsNullJsonElement())
            {
                return null;
            }
            var result = new List<string>();
            if (json._isArray())
            {
                return _arrayToStringArray(json._getArray(), settings);
            }
            if (json._isString())
            {
                // Split pieces are not trimmed, so "a, b" gives "a" and " b".
                return json._getString().split(new RegExp("\\,"));
            }
            // Any other value, such as a number, is wrapped in a one-element list and converted
            // like an array item.
            var temp_const10 = new List<JsonElement>()
            {
                json
            };
            result = _arrayToStringArray(temp_const10, settings);
            return result;
        }

        private List<string> _arrayToStringArray(List<JsonElement> jsonArray, _JsonDeserializerSettings settings)
        {
            var result = new List<string>();
            foreach (var element in jsonArray)
            {
                // A new _StringConverter with this converter's strict mode converts each element,
                // and its result is added to the list even when it is null.
                var value = new _StringConverter(_strictMode)._fromJson(element, settings);
                result.push(value);
            }
            return result;
        }
    }

}
