/*
 * Converts a JSON border radius into an IBorderRadiusOption made of a horizontal and a vertical
 * _BorderRadiusValueOption, each holding four corners. A string is split on spaces into one or two
 * parts, and each part is parsed by _BorderRadiusOptionExtension._parseString into per-corner
 * values. A number goes through _parseNumber for both directions, and an object is applied onto a
 * new option via _updateOption. Null or undefined returns null, and any other shape, including a
 * string of three or more parts, is reported through _processError and yields null.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _BorderRadiusOptionConverter : _BaseOptionConverter<IBorderRadiusOption>
    {
        public _BorderRadiusOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override IBorderRadiusOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json._isUndefinedOrNull())
            {
                return null;
            }

            if (json._isString())
            {
                // Splitting on a single space means "10px 20px" gives two parts and "10px" gives
                // one; any other count falls through to the error after the two branches.
                var parts = json._toStringOrThrow().split(" ");
                List<IValueOption> values;
                List<IValueOption> radius = null;
                // One part sets both directions alike; the string is parsed twice so the
                // horizontal and vertical options are built from separate lists.
                if (parts.Count == 1)
                {
                    values = _BorderRadiusOptionExtension._parseString(parts[0]);
                    radius = _BorderRadiusOptionExtension._parseString(parts[0]);
                    // A null entry marks a corner value that _parseString could not read, and it
                    // is reported. The corner assignments below still index entries 0 to 3, so
                    // they rely on _parseString returning at least four entries.
                    if (values.indexOf(null) >= 0 || radius.indexOf(null) >= 0)
                    {
                        _processError(json, settings, ErrorCode.Json_UnexpectedType_0);
                    }

                    return new _BorderRadiusOption(null, settings.strictMode)
                    {
                        horizontalRadius = new _BorderRadiusValueOption(null, settings.strictMode)
                        {
                            topLeft = values[0],
                            topRight = values[1],
                            bottomLeft = values[2],
                            bottomRight = values[3],
                        },
                        verticalRadius = new _BorderRadiusValueOption(null, settings.strictMode)
                        {
                            topLeft = radius[0],
                            topRight = radius[1],
                            bottomLeft = radius[2],
                            bottomRight = radius[3],
                        },
                    };
                }
                else if (parts.Count == 2)
                {
                    // Two parts fill the directions in order: the first part goes to
                    // horizontalRadius and the second to verticalRadius.
                    values = _BorderRadiusOptionExtension._parseString(parts[0]);
                    radius = _BorderRadiusOptionExtension._parseString(parts[1]);
                    if (values.indexOf(null) >= 0 || radius.indexOf(null) >= 0)
                    {
                        _processError(json, settings, ErrorCode.Json_UnexpectedType_0);
                    }

                    return new _BorderRadiusOption(null, settings.strictMode)
                    {
                        horizontalRadius = new _BorderRadiusValueOption(null, settings.strictMode)
                        {
                            topLeft = values[0],
                            topRight = values[1],
                            bottomLeft = values[2],
                            bottomRight = values[3],
                        },
                        verticalRadius = new _BorderRadiusValueOption(null, settings.strictMode)
                        {
                            topLeft = radius[0],
                            topRight = radius[1],
                            bottomLeft = radius[2],
                            bottomRight = radius[3],
                        },
                    };
                }

                _processError(json, settings, ErrorCode.Json_UnexpectedType_0);
                return null;
            }
            else if (json._isNumber())
            {
                // The single number is passed to _parseNumber once per direction, so each
                // direction receives its own result.
                var value = json._toNumber();
                return new _BorderRadiusOption(null, settings.strictMode)
                {
                    horizontalRadius = _BorderRadiusOptionExtension._parseNumber(value, settings),
                    verticalRadius = _BorderRadiusOptionExtension._parseNumber(value, settings),
                };
            }
            else if (json._isObject())
            {
                return json._updateOption(new _BorderRadiusOption(null, settings.strictMode), settings);
            }

            _processError(json, settings, ErrorCode.Json_UnexpectedType_0);
            return null;
        }
    }
}
