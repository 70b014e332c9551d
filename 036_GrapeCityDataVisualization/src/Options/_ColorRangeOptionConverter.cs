/*
 * Converts JSON into an ordered list of color ranges. A single element is treated as a one-item
 * array, and each element is applied onto a new _ColorRangeOption. The list is built in order, and
 * each range's to value must be present and strictly greater than the previous one. Null or
 * undefined gives an empty list rather than null.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _ColorRangeOptionConverter : _JsonDeserializerConverter<List<IColorRangeOption>>
    {
        public _ColorRangeOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override List<IColorRangeOption> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            IColorRangeOption lastRange = null;

            if (json._isUndefinedOrNull())
            {
                return new List<IColorRangeOption> { };
            }

            List<JsonElement> arr = new List<JsonElement>();
            if (json._isArray())
            {
                arr = json._toArrayOrThrow();
            }
            else
            {
                arr = new List<JsonElement> { json };
            }

            double? prevValue = null;
            List<IColorRangeOption> colors = new List<IColorRangeOption>();
            // The first bad element is reported and stops the loop, and the ranges accepted so far
            // are kept. For to values 10, 20 and 15, the ranges ending at 10 and 20 are returned
            // and 15 ends the scan.
            foreach (var el in arr)
            {
                lastRange = el._updateOption(new _ColorRangeOption(null, settings.strictMode), settings);
                if (lastRange == null)
                {
                    _processError(el, settings, ErrorCode.Json_UnexpectedType_0);
                    break;
                }

                if (!lastRange.to.HasValue)
                {
                    _processError(el, settings, ErrorCode.Json_UnexpectedType_0);
                    break;
                }

                if (prevValue != null)
                {
                    if (prevValue >= lastRange.to)
                    {
                        _processError(el, settings, ErrorCode.Json_UnexpectedType_0);
                        break;
                    }
                }

                colors.push(lastRange);
                prevValue = lastRange.to;
            }

            return colors;
        }
    }
}
