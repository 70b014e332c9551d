/*
 * Turns a JSON element into a value option that is a pixel amount, a percentage, or auto; JSON
 * null, null strings and empty strings give null without an error. A string is first checked
 * against the literal auto. Other strings and all numbers go to the shared pixel/percentage parse
 * helpers, together with the percentage limits fixed at construction. Objects are read by their
 * type member and then their value member, which may be a number or numeric text. Rejected input
 * is reported through _processError with Style_InvalidParameterValue and gives null.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using static GrapeCity.DataVisualization.Chart._NativeExtension;
using static GrapeCity.DataVisualization.Chart._ValueOptionExtension;

namespace GrapeCity.DataVisualization.Options
{
    public class _ValueOptionWithPixelPercentageAutoOrNullConverter : _BaseOptionConverter<IValueOption>
    {
        /// <summary>
        /// The percentage limits and closedness flags are stored once and passed unchanged to both
        /// parse helpers; a null limit is forwarded as null.
        /// </summary>
        private readonly double? _minPercentage;
        private readonly double? _maxPercentage;
        private readonly bool _leftClose;
        private readonly bool _rightClose;

        public _ValueOptionWithPixelPercentageAutoOrNullConverter(bool strictMode, double? minPercentage = null, double? maxPercentage = null, bool leftClose = false, bool rightClose = false)
            : base(strictMode)
        {
            _minPercentage = minPercentage;
            _maxPercentage = maxPercentage;
            _leftClose = leftClose;
            _rightClose = rightClose;
        }

        public override IValueOption? _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (_isNull(json))
            {
                return null;
            }
            else if (_isString(json))
            {
                var text = json.GetString();

                // An empty string is treated as a missing value, not as an error.
                if (_NativeExtension._isNullOrEmptyString(text))
                {
                    return null;
                }

                // The match is exact and case-sensitive, so "Auto" is not taken as auto and goes
                // to the pixel/percentage parser instead. An auto option always carries value 0.
                if (text == "auto")
                {
                    return new _ValueOption(null, settings.strictMode) { type = ValueOptionType.auto, value = 0 };
                }
                else
                {
                    var valueOption = _parseStringPixelPercentageValueOption(text, _minPercentage, _maxPercentage, _leftClose, _rightClose);
                    if (valueOption != null)
                    {
                        return valueOption;
                    }

                    _processError(json, settings, ErrorCode.Style_InvalidParameterValue);
                    return null;
                }
            }
            else if (_isNumber(json))
            {
                // Numbers are read by the shared helper with the same limits as strings. A null
                // result means the helper refused the number, and that is reported.
                var valueOption = _parseNumberPixelPercentageValueOption(json.GetDouble(), _minPercentage, _maxPercentage, _leftClose, _rightClose);
                if (valueOption != null)
                {
                    return valueOption;
                }

                _processError(json, settings, ErrorCode.Style_InvalidParameterValue);
                return null;
            }
            else if (_isObject(json))
            {
                if (json.hasOwnProperty("type"))
                {
                    // The raw type element is kept because the report at the end of this branch
                    // points at it rather than at the whole object.
                    var type = json.getProperty("type");

                    var valueConverter = new _EnumConverter(_strictMode, typeof(ValueOptionType));
                    var typeJsonValue = valueConverter._fromJson(type, settings);
                    if (typeJsonValue != null)
                    {
                        var typeValue = _NativeExtension._enumValueToEnum<ValueOptionType>(typeJsonValue.Value, typeof(ValueOptionType));
                        // Pixel and percentage follow the same path: TransformJsonElementToDouble
                        // converts the value, so both 40 and "40" give 40.
                        if (typeValue == ValueOptionType.pixel)
                        {
                            if (json.hasOwnProperty("value"))
                            {
                                var valueProperty = json.getProperty("value");

                                var val = TransformJsonElementToDouble(valueProperty);
                                if (!Functions.isNaN(val))
                                {
                                    return new _ValueOption(null, settings.strictMode) { type = typeValue, value = val };
                                }

                                // After this report, control leaves the type checks, and the type
                                // element is also reported before null is returned.
                                _processError(valueProperty, settings, ErrorCode.Style_InvalidParameterValue);
                            }
                        }
                        else if (typeValue == ValueOptionType.percentage)
                        {
                            if (json.hasOwnProperty("value"))
                            {
                                var valueProperty = json.getProperty("value");

                                var val = TransformJsonElementToDouble(valueProperty);
                                if (!Functions.isNaN(val))
                                {
                                    return new _ValueOption(null, settings.strictMode) { type = typeValue, value = val };
                                }

                                _processError(valueProperty, settings, ErrorCode.Style_InvalidParameterValue);
                            }
                        }
                        else if (typeValue == ValueOptionType.auto)
                        {
                            if (json.hasOwnProperty("value"))
                            {
                                var valueProperty = json.getProperty("value");

                                // For type auto, the value must convert to a
                                // HeaderFooterWidthOptionType member. The member found is not
                                // used, and the result is the same auto option with value 0 that
                                // the string form gives.
                                var ev = _AnyTypeExtension._toEnumValueOrNull(valueProperty, typeof(HeaderFooterWidthOptionType));
                                if (ev != null)
                                {
                                    return new _ValueOption(null, settings.strictMode) { type = ValueOptionType.auto, value = 0.0 };
                                }

                                _processError(valueProperty, settings, ErrorCode.Style_InvalidParameterValue);
                            }
                        }
                    }

                    // This is reached for a type the enum converter cannot read, a type other than
                    // pixel, percentage or auto, a missing value member, or a value that failed
                    // above.
                    _processError(type, settings, ErrorCode.Style_InvalidParameterValue);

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

        /// <summary>
        /// Numeric text is converted with parseFloat and JSON numbers with GetDouble; every other
        /// element kind gives NaN, which the callers treat as invalid.
        /// </summary>
        private double TransformJsonElementToDouble(JsonElement elem)
        {
            if (_isString(elem))
            {
                return Functions.parseFloat(elem.GetString());
            }

            if (_isNumber(elem))
            {
                return elem.GetDouble();
            }

            return double.NaN;
        }
    }
}
