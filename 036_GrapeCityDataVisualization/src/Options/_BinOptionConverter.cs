/*
 * Converts JSON for a bin option into an IBinOption. A boolean acts as a switch: true yields an
 * option whose steps list is empty, while false, null and undefined all yield null. An object is
 * applied onto a new option through _updateOption, and any other JSON kind is reported and returns
 * null.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public partial class _BinOptionConverter : _BaseOptionConverter<IBinOption>
    {
        public _BinOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override IBinOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json._isUndefinedOrNull())
            {
                return null;
            }
            if (json._isBoolean())
            {
                if (!json._toBoolean())
                {
                    return null;
                }
                // A new list is made on each call, so no two options built here share a steps
                // list.
                List<double> steps = new List<double>();
                return new _BinOption(null, settings.strictMode) { steps = steps };
            }
            else if (json._isObject())
            {
                return json._updateOption(new _BinOption(null, settings.strictMode), settings);
            }

            _processError(json, settings, ErrorCode.Json_UnexpectedType_0);
            return null;
        }
    }
}
