/*
 * Deserializes an overlay entry whose "type" is "CumulativeMovingAverageTrendline" into an
 * _CumulativeMovingAverageTrendlineOverlayOption. _canConvert decides whether this converter
 * handles a given JSON element for the requested type. _fromJson then builds the option from a
 * JSON object and returns null for null or undefined input.
 */
using System;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _CumulativeMovingAverageTrendlineOverlayOptionConverter : _OverlayOptionConverter
    {
        public _CumulativeMovingAverageTrendlineOverlayOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override bool _canConvert(Type typeToConvert, JsonElement json, Chart._JsonDeserializerSettings settings)
        {
            // The base check has to pass first. Only then is the "type" discriminator examined.
            if (!base._canConvert(typeToConvert, json, settings)) return false; 
            if (json.TryGetProperty("type", out var typeJson))
            {
                if (typeJson._notUndefinedOrNull())
                {
                    // The type name must match exactly. A missing, null or different "type" makes
                    // this converter decline.
                    if (typeJson._toString() == "CumulativeMovingAverageTrendline")
                    {
                        // Even when the type name matches, the converter only accepts requests for
                        // the IOverlayOption interface.
                        return typeToConvert == typeof(IOverlayOption);
                    }
                }
            }
            return false;
        }

        public override IOverlayOption _fromJson(JsonElement json, Chart._JsonDeserializerSettings settings)
        {
            if (!json._notUndefinedOrNull())
            {
                return null;
            }
            // Only a JSON object can carry the trendline fields. It is copied into a new option
            // through _assignJsonObjectValue.
            if (json._isObject())
            {
                return new _CumulativeMovingAverageTrendlineOverlayOption(null, settings.strictMode)._assignJsonObjectValue(json, settings);
            }
            // Non-object values such as strings, numbers or arrays are reported as parse errors.
            // When _processError does not throw, the result is null.
            _processError(json, settings, ErrorCode.PARSE_ERROR);
            return null;
        }
    }
}
