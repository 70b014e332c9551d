/*
 * Reads a palette as a list of color strings. An array keeps its string items in order and its
 * null items as null entries. A string is split on commas with no trimming, so "red,blue" gives
 * two entries. Null or undefined gives an empty list rather than null, and so does any other kind
 * after _processError.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _PaletteConverter : _JsonDeserializerConverter<List<string>>
    {
        public _PaletteConverter(bool strictMode) : base(strictMode)
        {
        }

        public override List<string> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (_JsonElementExtension.isNullOrUndefined(json))
            {
                return new List<string>();
            }
            if (_JsonElementExtension.isArray(json))
            {
                var _list = new List<string>();
                foreach (var jsonElement in _JsonElementExtension.toArray(json))
                {
                    if (_JsonElementExtension.isNullOrUndefined(jsonElement))
                    {
                        // A null item is kept as a null entry so later colors keep their
                        // positions.
                        ArrayExtension.push(_list, new string[] { null });
                    }
                    else if (_JsonElementExtension.isString(jsonElement))
                    {
                        ArrayExtension.push(_list, _JsonElementExtension.toStringValue(jsonElement));
                    }
                    else
                    {
                        // A non-string item causes the whole array to be reported, and the item is
                        // left out of the result if _processError returns.
                        this._processError(json, settings, ErrorCode.OptionInvalidType);
                    }
                }
                return _list;
            }
            if (_JsonElementExtension.isString(json))
            {
                return StringExtension.split(_JsonElementExtension.toStringValue(json), ",");
            }
            this._processError(json, settings, ErrorCode.OptionInvalidType);
            return new List<string>();
        }
    }
}
