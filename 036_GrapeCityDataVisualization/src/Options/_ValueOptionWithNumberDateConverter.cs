/*
 * Turns a JSON element into a value option typed as number or date, accepting a plain number, a
 * date, or an object with type and value members. JSON null gives null without an error. Every
 * other rejected shape is reported through _processError with Style_InvalidParameterValue and also
 * gives null, so callers must read null as either absent or invalid. Each accepted result is a new
 * _ValueOption that carries the settings' strict mode.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using static GrapeCity.DataVisualization.Chart._NativeExtension;
using static GrapeCity.DataVisualization.Chart._ValueOptionExtension;

namespace GrapeCity.DataVisualization.Options
{
    public class _ValueOptionWithNumberDateConverter : _BaseOptionConverter<IValueOption>
    {
        public _ValueOptionWithNumberDateConverter(bool strictMode)
            : base(strictMode)
        {
        }

        public override IValueOption? _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (_isNull(json))
            {
                return null;
            }
            else if (_isNumber(json))
            {
                // A bare number becomes a number-typed option, and a NaN result is reported
                // instead of being stored.
                var number = json.GetDouble();
                if (!Functions.isNaN(number))
                {
                    return new _ValueOption(null, settings.strictMode) { type = ValueOptionType.number, value = number };
                }

                _processError(json, settings, ErrorCode.Style_InvalidParameterValue);

                return null;
            }
            else if (_isDate(json))
            {
                // A date is stored as the number that getTime gives for it, with the type set to
                // date so later code can tell it apart from a plain number.
                var number = json.GetDateTime().getTime();
                if (!Functions.isNaN(number))
                {
                    return new _ValueOption(null, settings.strictMode) { type = ValueOptionType.date, value = number };
                }

                _processError(json, settings, ErrorCode.Style_InvalidParameterValue);

                return null;
            }
            else if (_isObject(json))
            {
                // The object form needs a type member; an object without one falls through to the
                // error at the end of this branch.
                if (json.hasOwnProperty("type"))
                {
                    // The type member is read through the enum converter, so a name that is not in
                    // ValueOptionType comes back null and ends in the shared error below.
                    var valueConverter = new _EnumConverter(_strictMode, typeof(ValueOptionType));
                    var typeJsonValue = valueConverter._fromJson(json.getProperty("type"), settings);
                    if (typeJsonValue != null)
                    {

                        var type = _NativeExtension._enumValueToEnum<ValueOptionType>(typeJsonValue.Value, typeof(ValueOptionType));
                        // Only number and date are accepted here; any other enum member, such as
                        // pixel, is rejected.
                        if (type == ValueOptionType.number || type == ValueOptionType.date)
                        {
                            if (json.hasOwnProperty("value"))
                            {
                                // The value member is read as a plain number for both types, so
                                // {"type":"number","value":5} gives a number option of 5, and a
                                // date-typed object keeps its number unchanged.
                                var number = new _NumberConverter(
                                    _strictMode,
                                    _validateIfParsed: false,
                                    _errorCode: ErrorCode.Style_InvalidParameterValue
                                    )._fromJson(json.getProperty("value"), settings);
                                if (number != null && !Functions.isNaN(number.Value))
                                {
                                    return new _ValueOption(null, settings.strictMode) { type = type, value = number.Value};
                                }
                            }
                        }
                    }

                    // Every failed step in the object form reaches this one report: an unknown
                    // type, a type that is not allowed, or a missing or non-numeric value.
                    _processError(json, settings, ErrorCode.Style_InvalidParameterValue);
                    return null;
                }

                _processError(json, settings, ErrorCode.Style_InvalidParameterValue);

                return null;
            }
            else
            {
                _processError(json, settings, ErrorCode.Style_InvalidParameterValue);

                return null;
            }
        }
    }
}
