/*
 * Normalizes the value encodings of a plot: each entry that has no type but carries raw option
 * data is replaced by a parsed encoding, or removed when parsing fails. Parsing picks a fields
 * encoding when the JSON "field" entry is a string, and a stock field encoding when it is an
 * object.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StockValueEncodingOptionExtension
    {
        public static List<IValueEncodingOption> _fromEncodingOption(
            IPlotEncodingsOption plotEncodingsOption)
        {
            var array = plotEncodingsOption.values;
            // Walks backwards so that removing entry i does not shift the entries still to visit;
            // with three entries, removing index 2 leaves indices 0 and 1 where they were.
            for (var i = array.Count - 1; i >= 0; i--)
            {
                var valueEncodingOption = array.get(i);
                // Entries that already have a type, or have no raw option, are left untouched.
                if (valueEncodingOption.type == null)
                {
                    if (valueEncodingOption.option() != null)
                    {
                        var valueEncodingOption2 = _parseValueEncodingOption(valueEncodingOption);
                        if (valueEncodingOption2 != null)
                        {
                            array.set(i, valueEncodingOption2);
                        }
                        else
                        {
                            array.splice(i, 1, new IValueEncodingOption[0]);
                        }
                    }
                }
            }

            // Returns the same list object that was edited in place.
            return array;
        }

        private static IValueEncodingOption _parseValueEncodingOption(IValueEncodingOption option)
        {
            var json = option.option();
            if (json == null)
            {
                return null;
            }

            var json2 = json.Value;
            var strictMode = option is IOptionStrictMode optionStrictMode
                ? optionStrictMode._strictMode
                : null;
            if (json2._isObject() && json2.Has("field") && json2.Get("field")._isString())
            {
                var fieldsValueEncodingOption = new _FieldsValueEncodingOption(json2, strictMode);
                // A null field after construction counts as a failed parse, which makes the caller
                // remove the entry.
                if (fieldsValueEncodingOption.field != null)
                {
                    return fieldsValueEncodingOption;
                }

                return null;
            }

            if (json2._isObject() && json2.Has("field") && json2.Get("field")._isObject())
            {
                var stockFieldValueEncodingOption = new _StockFieldValueEncodingOption(json2, strictMode);
                if (stockFieldValueEncodingOption.field != null)
                {
                    return stockFieldValueEncodingOption;
                }

                return null;
            }

            // JSON that is not an object, or whose field is neither a string nor an object, also
            // counts as a failed parse.
            return null;
        }
    }
}
