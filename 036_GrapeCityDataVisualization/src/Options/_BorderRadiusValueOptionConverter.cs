/*
 * Converts JSON for one direction of a border radius into an IBorderRadiusValueOption with four
 * corners. A string is parsed by _BorderRadiusOptionExtension._parseString and a number is handed
 * to _parseNumber. An object is applied onto a new option through _updateOption, and other kinds
 * are reported and return null.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _BorderRadiusValueOptionConverter : _BaseOptionConverter<IBorderRadiusValueOption>
    {
        public _BorderRadiusValueOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override IBorderRadiusValueOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json._isString())
            {
                var values = _BorderRadiusOptionExtension._parseString(json._toStringOrThrow());
                // An unparsed corner shows up as null and is reported; the four entries are still
                // assigned afterwards.
                if (values.indexOf(null) >= 0)
                {
                    _processError(json, settings, ErrorCode.Json_UnexpectedType_0);
                }

                return new _BorderRadiusValueOption(null, settings.strictMode)
                {
                    topLeft = values[0],
                    topRight = values[1],
                    bottomLeft = values[2],
                    bottomRight = values[3],
                };
            }
            else if (json._isNumber())
            {
                return _BorderRadiusOptionExtension._parseNumber(json._toNumber(), settings);
            }
            else if (json._isObject() || json._isUndefinedOrNull())
            {
                // Null or undefined is not turned into null here; it goes to _updateOption
                // together with objects.
                return json._updateOption(new _BorderRadiusValueOption(null, settings.strictMode), settings);
            }

            _processError(json, settings, ErrorCode.Json_UnexpectedType_0);
            return null;
        }
    }
}
