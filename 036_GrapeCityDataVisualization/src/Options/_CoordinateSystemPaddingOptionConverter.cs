/*
 * Turns a padding setting into an _CoordinateSystemPaddingOption with top, right, bottom and left
 * values. A string is treated as a CSS-like shorthand of one to four space-separated tokens, each
 * parsed as a pixel or percentage value. A number is applied to all four sides. A non-empty object
 * is copied field by field. Null or undefined input, an empty string and an empty object all give
 * null. Any other JSON kind goes to _processError.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _CoordinateSystemPaddingOptionConverter : _BaseOptionConverter<IPaddingOption>
    {
        public _CoordinateSystemPaddingOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override IPaddingOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (!json._notUndefinedOrNull())
            {
                return null;
            }
            // The string shorthand is checked before the number branch below, so a numeric string
            // is parsed as a one-token shorthand.
            if (json._isString())
            {
                var jsonString = json._toString();
                if (_NativeExtension._isNullOrEmptyString(jsonString))
                {
                    return null;
                }
                var optionArray = new List<IValueOption>();
                var arr = jsonString.split(" ");
                // A shorthand can have at most four tokens. If strictMode is null or true, extra
                // tokens throw. Otherwise the list is cut to its first four, so "1 2 3 4 5" keeps
                // "1 2 3 4".
                if (arr.Count > 4)
                {
                    if (settings.strictMode == null || settings.strictMode.Value)
                    {
                        throw new OptionError(ErrorCode.PARSE_ERROR, json);
                    }
                    arr.splice(4);
                }
                foreach (var it in arr)
                {
                    // An empty token, for example from two spaces in a row, becomes a null side
                    // instead of an error.
                    if (_NativeExtension._isNullOrEmptyString(it))
                    {
                        optionArray.push(null);
                        continue;
                    }
                    var option = __parseStringNumberPercentageOption(it);
                    // If _processError returns instead of throwing, the null result is still
                    // pushed so the later tokens keep their side positions.
                    if (option == null) _processError(json, settings, ErrorCode.PARSE_ERROR);
                    optionArray.push(option);
                }
                var paddingOption = new _CoordinateSystemPaddingOption(null, settings.strictMode);
                // The sides are assigned like CSS padding. One token sets all four sides. "10 20"
                // gives top and bottom 10 and right and left 20. With four tokens the order is
                // top, right, bottom, left. Any other count leaves every side unset.
                if (optionArray.Count == 1)
                {
                    paddingOption.left = optionArray.get(0);
                    paddingOption.right = optionArray.get(0);
                    paddingOption.top = optionArray.get(0);
                    paddingOption.bottom = optionArray.get(0);
                }
                else if (optionArray.Count == 3)
                {
                    // With three tokens, the left side copies the middle (right) value, so "1 2 3"
                    // gives top 1, right 2, bottom 3 and left 2.
                    paddingOption.top = optionArray.get(0);
                    paddingOption.right = optionArray.get(1);
                    paddingOption.bottom = optionArray.get(2);
                    paddingOption.left = optionArray.get(1);
                }
                else if (optionArray.Count == 2)
                {
                    paddingOption.top = optionArray.get(0);
                    paddingOption.right = optionArray.get(1);
                    paddingOption.bottom = optionArray.get(0);
                    paddingOption.left = optionArray.get(1);
                }
                else if (optionArray.Count == 4)
                {
                    paddingOption.top = optionArray.get(0);
                    paddingOption.right = optionArray.get(1);
                    paddingOption.bottom = optionArray.get(2);
                    paddingOption.left = optionArray.get(3);
                }
                return paddingOption;
            }
            else if (json._isNumberOrString() || json.ValueKind == JsonValueKind.Number)
            {
                // Strings have already returned above, so only JSON numbers reach this branch. The
                // single parsed value is shared by all four sides.
                var dyOption = _ValueOptionExtension._parseNumberPixelPercentageValueOption(
                    json._toValue(), 0, 1, true);
                return new _CoordinateSystemPaddingOption(null, settings.strictMode){
                    left = dyOption,
                    right = dyOption,
                    top = dyOption,
                    bottom = dyOption
                };
            }
            else if (json._isObject())
            {
                // An object with no content gives null rather than a padding option with every
                // side unset.
                if (!json._haveContent())
                {
                    return null;
                }
                return new _CoordinateSystemPaddingOption(null, settings.strictMode)._assignJsonObjectValue(json, settings);
            }
            // Arrays, booleans and any other JSON kinds are rejected here.
            _processError(json, settings, ErrorCode.PARSE_ERROR);
            return null;
        }
        private IValueOption __parseStringNumberPercentageOption(string str)
        {
            return _ValueOptionExtension._parseStringPixelPercentageValueOption(
                str, 0, 1, true, false);
        }
    }
}
