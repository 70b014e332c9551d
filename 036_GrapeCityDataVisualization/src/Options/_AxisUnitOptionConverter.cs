/*
 * Converts a JSON axis unit value into an IAxisUnitOption. A bare number becomes a unit with that
 * value and no date mode. An object is applied field by field onto a new option through
 * _updateOption, and null or undefined yields no option. Any other JSON kind is reported through
 * _processError and returns null.
 */
using System;
using System.Text.Json;

using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _AxisUnitOptionConverter : _BaseOptionConverter<IAxisUnitOption>
    {
        public _AxisUnitOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override IAxisUnitOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json._isUndefinedOrNull())
            {
                return null;
            }
            if (json._isNumber())
            {
                double value = json._toNumber();
                // NaN is excluded explicitly, while positive infinity still passes; 0 or -2 reach
                // the out-of-range report below.
                if (!Double.IsNaN(value) && value > 0)
                {
                    return new _AxisUnitOption(null, settings.strictMode)
                    {
                        value = value,
                        dateMode = null
                    };
                }

                _processError(json, settings, ErrorCode.Json_OutOfRange_0);
                return null;
            }
            else if (json._isObject())
            {
                return json._updateOption(new _AxisUnitOption(null, settings.strictMode), settings);
            }

            _processError(json, settings, ErrorCode.Json_UnexpectedType_0);
            return null;
        }
    }
}
