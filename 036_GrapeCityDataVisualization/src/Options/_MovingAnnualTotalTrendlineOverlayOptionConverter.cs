/*
 * Deserializes moving annual total trendline overlays. _canConvert accepts JSON that passes the
 * base overlay check and whose "type" is exactly the string "movingAnnualTotal", case included.
 * _fromJson then creates a _MovingAnnualTotalTrendlineOverlayOption and lets _OptionPopulator copy
 * the object's fields into it.
 */
using System;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Options
{
    public class _MovingAnnualTotalTrendlineOverlayOptionConverter : _OverlayOptionConverter
    {
        public _MovingAnnualTotalTrendlineOverlayOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override bool _canConvert(Type typeToConvert, JsonElement json, _JsonDeserializerSettings settings)
        {
            if (!base._canConvert(typeToConvert, json, settings))
            {
                return false;
            }
            // A missing "type" property or a non-string value makes the converter decline the
            // input.
            if (json.TryGetProperty("type", out var typeElement))
            {
                if (typeElement._isString())
                {
                    if (typeElement._getString() == "movingAnnualTotal")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override global::GrapeCity.DataVisualization.Options.IOverlayOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json.IsNullJsonElement())
            {
                return null;
            }
            if (json._isObject())
            {
                return _OptionPopulator._populate(new _MovingAnnualTotalTrendlineOverlayOption(null, settings.strictMode), json, settings);
            }
            // Values that are neither null nor objects are reported as TYPE_UNEXPECTED and give
            // null; JSON null gives null with no report.
            _processError(json, settings, ErrorCode.TYPE_UNEXPECTED);
            return null;
        }
    }

}
