/*
 * Builds a list of per-plot legend type choices from either a comma-separated string or a JSON
 * array. Each string entry has the form name:type and goes through _stringToOption. Array items go
 * through _jsonToOption, which also accepts objects. Entries that fail are reported and dropped,
 * so the list keeps only the good ones.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Options
{
    public class _MergeLegendTypeOptionArrayConverter : _JsonDeserializerConverter<List<IMergeLegendTypeOption>>
    {
        public _MergeLegendTypeOptionArrayConverter(bool strictMode) : base(strictMode)
        {
        }

        public override List<IMergeLegendTypeOption> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json.IsNullJsonElement())
            {
                return null;
            }
            // Stays empty, not null, when the input is neither a string nor an array or when every
            // entry fails.
            List<IMergeLegendTypeOption> temp_const8 = new List<IMergeLegendTypeOption>();
            if (json._isString())
            {
                // Only the colon-separated parts are trimmed later, so a space after a comma does
                // not change the plot name: "a:x, b:y" still gives plot name "b".
                foreach (var option in json._getString().split(new RegExp(@"\,")))
                {
                    var typeOption = _stringToOption(option, settings, json);
                    if (typeOption != null)
                    {
                        temp_const8.push(typeOption);
                    }
                }
            }
            else
            {
                if (json._isArray())
                {
                    // Array items are not split on commas. A string item "a:x,b:y" splits on the
                    // colon into three parts and is rejected as INVALID_VALUE.
                    foreach (var option in json.EnumerateArray())
                    {
                        var typeOption = _jsonToOption(option, settings);
                        if (typeOption != null)
                        {
                            temp_const8.push(typeOption);
                        }
                    }
                }
                else
                {
                    _processError(json, settings, ErrorCode.TYPE_UNEXPECTED);
                }
            }
            return temp_const8;
        }

        private IMergeLegendTypeOption _jsonToOption(JsonElement value, _JsonDeserializerSettings settings)
        {
            if (value._isString())
            {
                return _stringToOption(value._getString(), settings, value);
            }
            if (value._isObject())
            {
                return _OptionPopulator._populate(new _MergeLegendTypeOption(null, settings.strictMode), value, settings);
            }
            _processError(value, settings, ErrorCode.INVALID_TYPE);
            return null;
        }

        private IMergeLegendTypeOption _stringToOption(string value, _JsonDeserializerSettings settings, JsonElement json)
        {
            // Parts are trimmed, so " p1 : t " gives plot name "p1". Anything other than exactly
            // two parts, such as a missing colon or a second colon, is reported as INVALID_VALUE.
            var split = value.split(new RegExp("\\:")).map(it => it.trim());
            if (!(split.Count == 2 && split.get(0) != null && split.get(1) != null))
            {
                _processError(json, settings, ErrorCode.INVALID_VALUE);
                return null;
            }
            var legendType = _AnyTypeExtension._toEnumValueOrNull(split.get(1), typeof(LegendType));
            if (!(legendType == null))
            {
                return new _MergeLegendTypeOption(null, settings.strictMode)
                {
                    plotName = split.get(0),
                    type = _NativeExtension._enumValueToEnum<LegendType>(legendType.Value, typeof(LegendType))
                };
            }
            // A second part that names no LegendType is reported as TYPE_UNEXPECTED. Errors point
            // at json, which for string input is the whole comma-separated string.
            _processError(json, settings, ErrorCode.TYPE_UNEXPECTED);
            return null;
        }
    }

}
