/*
 * Reads a line style given either as a boolean or as an object. True turns on a default style,
 * false turns it off by returning null, and an object is filled field by field into a new
 * _StyleOption.
 */
using System;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Options
{
    public class _LineStyleOptionConverter : _BaseOptionConverter<IStyleOption>
    {
        public _LineStyleOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override IStyleOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json.IsNullJsonElement())
            {
                return null;
            }
            if (json._isBoolean())
            {
                if (json._getBoolean())
                {
                    // Default style for true: no stroke is set and the stroke width is 1.
                    return new _StyleOption(null, settings.strictMode)
                    {
                        stroke = null,
                        strokeWidth = 1.0
                    };
                }
                else
                {
                    return null;
                }
            }
            if (json._isObject())
            {
                return _OptionPopulator._populate(new _StyleOption(null, settings.strictMode), json, settings);
            }
            // Strings, numbers and arrays end here and give null after a TYPE_UNEXPECTED report.
            _processError(json, settings, ErrorCode.TYPE_UNEXPECTED);
            return null;
        }
    }

}
