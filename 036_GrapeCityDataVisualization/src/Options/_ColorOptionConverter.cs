/*
 * Turns a JSON element into a color option: JSON null and empty strings give null, strings and
 * objects go through _ColorOptionConverterUtility, and anything else is reported with
 * InvalidCssColorConverter and yields null.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _ColorOptionConverter : _BaseOptionConverter
    <
        IColorOption
    >
    {
        public _ColorOptionConverter(bool strictMode) : base(strictMode)
        {
        }
        public override IColorOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return default;
            }
            if (json._isString())
            {
                string color = json._asString();
                if (color._isNullOrEmptyString())
                {
                    return default;
                }
                var result = _ColorOptionConverterUtility._toColorOptionFromString(color, settings);
                if (result != null)
                {
                    ((_Option)result)._setOption(json);
                    return result;
                }
                // If _processError returns, control passes the object check, which a string fails,
                // and reaches the final error call and the default return.
                _processError(json, settings, ErrorCode.InvalidCssColorConverter);
            }
            if (json._isObject())
            {
                var result = _ColorOptionConverterUtility._toColorOptionFromObject(json, settings);
                if (result != null)
                {
                    if (result.type == ColorOptionType.Css)
                    {
                        // A CSS color object whose color is null counts as no color and gives null
                        // instead of an empty option.
                        if (((ICssColorOption)result).color == null)
                        {
                            return default;
                        }
                    }
                    return result;
                }
                _processError(json, settings, ErrorCode.InvalidCssColorConverter);
            }
            // Reached by numbers, booleans, arrays and any string or object the utility could not
            // convert.
            _processError(json, settings, ErrorCode.InvalidCssColorConverter);
            return default;
        }
    }
}
