/*
 * Decides whether a JSON overlay object belongs to the weighted moving average trendline and, if
 * so, builds that option from the object's properties. The base overlay check must pass, and the
 * algorithm member must be either absent or the string weightedMovingAverage.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using static GrapeCity.DataVisualization.Chart._NativeExtension;

namespace GrapeCity.DataVisualization.Options
{
    public class _WeightedMovingAverageTrendlineOverlayOptionConverter : _OverlayOptionConverter
    {
        public _WeightedMovingAverageTrendlineOverlayOptionConverter(bool strictMode)
            : base(strictMode)
        {
        }

        public override bool _canConvert(Type typeToConvert, JsonElement json, _JsonDeserializerSettings settings)
        {
            // An object with no algorithm member is also accepted, so this converter takes
            // overlays that name no algorithm. An algorithm member that is not a string is
            // refused.
            return base._canConvert(typeToConvert, json, settings) &&
                (
                    (
                        json.hasOwnProperty("algorithm") &&
                        json.getProperty("algorithm") is var algorithmProperty &&
                        _isString(algorithmProperty) &&
                        algorithmProperty.GetString() == "weightedMovingAverage"
                    ) ||
                    (
                        !json.hasOwnProperty("algorithm")
                    )
                );
        }

        public override IOverlayOption? _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (_isNull(json))
            {
                return null;
            }
            else if (_isObject(json))
            {
                // A new option is created with the settings' strict mode and filled from the
                // object's members, and that result is returned as given.
                return new _WeightedMovingAverageTrendlineOverlayOption(strictMode: settings.strictMode)._fromJsonProperties(json, settings);
            }
            else
            {
                _processError(json, settings, ErrorCode.Style_InvalidParameterValue);
                return null;
            }
        }
    }
}
