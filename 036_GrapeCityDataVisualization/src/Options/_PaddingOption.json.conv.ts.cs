/*
 * Reads padding from JSON in three forms, each giving a _PaddingOption with top, right, bottom and
 * left. A number applies one pixel value to all four sides. A space-separated string is parsed
 * part by part into pixel values and spread over the sides in CSS shorthand order. A non-empty
 * object is read property by property through _util.optionFromJsonParseTree. Null, undefined, an
 * empty string and an empty object all give null.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _PaddingOptionConverter : _BaseOptionConverter<IPaddingOption>
    {
        public _PaddingOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override IPaddingOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            var strictMode = settings.strictMode;
            if (_JsonElementExtension.isNullOrUndefined(json))
            {
                return null;
            }
            if (_JsonElementExtension.isString(json))
            {
                var jsonValue = _JsonElementExtension.toStringValue(json);
                if (_NativeExtension._isNullOrEmptyString(jsonValue))
                {
                    return null;
                }
                var list = new List<IValueOption>();
                var values = StringExtension.split(jsonValue, " ");
                // More than four parts is an error in strict mode; otherwise everything after the
                // fourth part is cut off, so "1 2 3 4 5" reads as "1 2 3 4".
                if (values.Count > 4)
                {
                    if (strictMode == true)
                    {
                        throw new OptionError(ErrorCode.OptionInvalidType, new object[] { json });
                    }
                    ArrayExtension.splice<string>(values, 4, null, System.Array.Empty<string>());
                }
                foreach (var value in values)
                {
                    // An empty part becomes a null side rather than an error.
                    if (_NativeExtension._isNullOrEmptyString(value))
                    {
                        ArrayExtension.push<IValueOption>(list, null);
                        continue;
                    }
                    var valueOption = _ValueOptionExtension._parseStringPixelValueOption(value);
                    // An unparsable part is reported; if _processError returns, the null is still
                    // pushed and that side stays null.
                    if (valueOption == null)
                    {
                        this._processError(json, settings, ErrorCode.OptionInvalidType);
                    }
                    ArrayExtension.push(list, valueOption);
                }
                var _pt = new _PaddingOption(null, strictMode);
                // One value sets all four sides.
                if (list.Count == 1)
                {
                    _pt.left = ArrayExtension.get(list, 0);
                    _pt.right = ArrayExtension.get(list, 0);
                    _pt.top = ArrayExtension.get(list, 0);
                    _pt.bottom = ArrayExtension.get(list, 0);
                }
                else if (list.Count == 2)
                {
                    // With two values, the first is top and bottom and the second is right and
                    // left, so "10 20" gives top=bottom=10 and left=right=20.
                    _pt.top = ArrayExtension.get(list, 0);
                    _pt.right = ArrayExtension.get(list, 1);
                    _pt.bottom = ArrayExtension.get(list, 0);
                    _pt.left = ArrayExtension.get(list, 1);
                }
                else if (list.Count == 3)
                {
                    // With three values, the first is top, the second is shared by right and left,
                    // and the third is bottom.
                    _pt.top = ArrayExtension.get(list, 0);
                    _pt.right = ArrayExtension.get(list, 1);
                    _pt.bottom = ArrayExtension.get(list, 2);
                    _pt.left = ArrayExtension.get(list, 1);
                }
                else if (list.Count == 4)
                {
                    // Four values run clockwise from the top.
                    _pt.top = ArrayExtension.get(list, 0);
                    _pt.right = ArrayExtension.get(list, 1);
                    _pt.bottom = ArrayExtension.get(list, 2);
                    _pt.left = ArrayExtension.get(list, 3);
                }
                return _pt;
            }
            else if (_JsonElementExtension.isNumber(json))
            {
                // A number such as 5 becomes one pixel value shared by all four sides.
                var _padding = _JsonElementExtension.toNumber(json);
                var _pt = new _PaddingOption(null, strictMode);
                var value = _ValueOptionExtension._pixelValueOption(_padding);
                _pt.left = value;
                _pt.right = value;
                _pt.top = value;
                _pt.bottom = value;
                return _pt;
            }
            else if (_JsonElementExtension.isObject(json))
            {
                // An object with no keys counts as no padding.
                if (!_JsonElementExtension.hasKeys(json))
                {
                    return null;
                }
                // Only the strict-mode flag travels on, because optionFromJsonParseTree builds new
                // settings from it.
                return _util.optionFromJsonParseTree(new _PaddingOption(null, settings.strictMode), json, settings.strictMode);
            }
            this._processError(json, settings, ErrorCode.OptionInvalidType);
            return null;
        }
    }
}
