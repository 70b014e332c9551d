/*
 * Reads a date-format setting as a list of format strings. A single string becomes a one-item
 * list. An array keeps its non-blank strings. false gives an empty list, while true and null or
 * undefined give null. Any other JSON kind is reported through _processError.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _DateFormatsConverter : Chart._JsonDeserializerConverter<List<string>>
    {
        public _DateFormatsConverter(bool strictMode) : base(strictMode)
        {
        }

        public override List<string> _fromJson(JsonElement json, Chart._JsonDeserializerSettings settings)
        {
            if (!json._notUndefinedOrNull())
            {
                return null;
            }
            if (json._isBoolean())
            {
                // false turns date formats off explicitly with an empty list, while true gives
                // null, the same result as leaving the setting out.
                return !json._toBoolean() ? new List<string>() : null;
            }
            if (json._isString())
            {
                return new List<string>{ json._toString() };
            }
            if (json._isArray())
            {
                var returnArray = new List<string>();
                foreach (var it in json._tryToArray())
                {
                    if (it._isString())
                    {
                        var str = it._toString();
                        // Strings that are empty or contain only whitespace are dropped without an
                        // error, but the original untrimmed string is kept when it has content.
                        if (str.trim().Length > 0)
                        {
                            returnArray.push(new[] { str });
                        }
                    }
                    else
                    {
                        // Non-string array elements are reported. If reporting does not throw,
                        // processing continues with the next element.
                        _processError(it, settings, ErrorCode.PARSE_ERROR);
                    }
                }
                return returnArray;
            }
            else
            {
                _processError(json, settings, ErrorCode.PARSE_ERROR);
                return null;
            }
        }
    }
}
