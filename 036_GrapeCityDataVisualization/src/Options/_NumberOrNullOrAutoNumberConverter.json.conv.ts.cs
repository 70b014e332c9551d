/*
 * Reads a JSON value as a nullable number. Null or undefined gives null, a number gives its value,
 * and a string equal to the compared literal also gives null. Every other string and every other
 * kind is reported to _processError with OptionInvalidType, and null is returned if that call
 * comes back.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _NumberOrNullOrAutoNumberConverter : _JsonDeserializerConverter<double?>
    {
        public _NumberOrNullOrAutoNumberConverter(bool strictMode) : base(strictMode)
        {
        }

        public override double? _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (_JsonElementExtension.isNullOrUndefined(json))
            {
                return null;
            }
            if (_JsonElementExtension.isNumber(json))
            {
                return _JsonElementExtension.toNumber(json);
            }
            if (_JsonElementExtension.isString(json))
            {
                var text = _JsonElementExtension.toStringValue(json);
                if (text == "" || text == "")
                {
                    return null;
                }
            }
            _processError(json, settings, ErrorCode.OptionInvalidType);
            return null;
        }
    }
}
