/*
 * Converts JSON into an IConcatOption. A string or number is read as a ConcatType enum value, and
 * an array of integers becomes a Custom option carrying those integers. An object is applied onto
 * a new option through _updateOption. Null or undefined yields null, while other kinds and
 * unmatched enum values are reported and yield null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _ConcatOptionConverter : _BaseOptionConverter<IConcatOption>
    {
        public _ConcatOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override IConcatOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json._isUndefinedOrNull())
            {
                return null;
            }

            if (json._isString() || json._isNumber())
            {
                // A null result is treated as no matching ConcatType and leads to the report
                // below.
                var type = json._toEnumValueOrNull(typeof(ConcatType));
                if (type != null)
                {
                    var cType = _NativeExtension._enumValueToEnum<ConcatType>(type.Value, typeof(ConcatType));
                    return new _ConcatOption(null, settings.strictMode)
                    {
                        type = cType,
                    };
                }

                _processError(json, settings, ErrorCode.Json_UnexpectedType_0);
                return null;
            }
            else if (json._isArray())
            {
                var customArray = new List<int>();
                var jsonArray = json._toArrayOrThrow();

                foreach (var el in jsonArray)
                {
                    // A non-integer number is reported but is still added through _toInt, while a
                    // non-number is reported and skipped. Both reports point at the whole array
                    // rather than at the element.
                    if (el._isNumber())
                    {
                        if (!_Utility._isInteger(el._toNumber()))
                        {
                            _processError(json, settings, ErrorCode.Json_InvalidValue_0);
                        }
                        customArray.push(el._toInt());
                    }
                    else
                    {
                        _processError(json, settings, ErrorCode.Json_UnsupportedType_0);
                    }
                }

                // The option is built only when every element was added: [1, "a", 3] collects two
                // of three entries and returns null.
                if (customArray.Count == jsonArray.Count)
                {
                    return new _ConcatOption(null, settings.strictMode)
                    {
                        type = ConcatType.Custom,
                        customArray = customArray,
                    };
                }
                return null;
            }
            else if (json._isObject())
            {
                return json._updateOption(new _ConcatOption(null, settings.strictMode), settings);
            }

            _processError(json, settings, ErrorCode.Json_UnexpectedType_0);
            return null;
        }


    }
}
