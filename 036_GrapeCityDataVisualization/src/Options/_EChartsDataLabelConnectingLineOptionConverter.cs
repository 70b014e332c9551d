/*
 * Builds the connecting-line setting for smart data labels as an
 * _EChartsSmartDataLabelConnectingLineOption. The setting may be given as a boolean switch or as
 * an object with explicit fields. Null or undefined gives null, and other JSON kinds are reported
 * as parse errors.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _EChartsDataLabelConnectingLineOptionConverter : _BaseOptionConverter<IBelrovanRadialPlotSmartDataLabelConnectingLineOption>
    {
        public _EChartsDataLabelConnectingLineOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override IBelrovanRadialPlotSmartDataLabelConnectingLineOption _fromJson(JsonElement json, Chart._JsonDeserializerSettings settings)
        {
            if (!json._notUndefinedOrNull())
            {
                return null;
            }
            if (json._isBoolean())
            {
                // true turns on a default line with a null stroke and strokeWidth 1. false gives
                // null, the same as no line.
                if (json._toBoolean())
                {
                    return new _EChartsSmartDataLabelConnectingLineOption(null, settings.strictMode)
                    {
                        stroke = null,
                        strokeWidth = 1
                    };
                }
                return null;
            }
            if (json._isObject())
            {
                // An object sets the line's fields explicitly through _assignJsonObjectValue.
                return new _EChartsSmartDataLabelConnectingLineOption(null, settings.strictMode)
                    ._assignJsonObjectValue(json, settings);
            }
            // Numbers, strings and arrays are reported, and the result is null if reporting does
            // not throw.
            _processError(json, settings, ErrorCode.PARSE_ERROR);
            return null;
        }
    }
}
