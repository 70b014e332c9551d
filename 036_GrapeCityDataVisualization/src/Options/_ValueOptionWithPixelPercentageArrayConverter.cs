/*
 * Reads a JSON array of value options and converts each element with the pixel-or-percentage
 * converter; JSON null gives null before any array handling.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using static GrapeCity.DataVisualization.Chart._NativeExtension;

namespace GrapeCity.DataVisualization.Options
{
    public class _ValueOptionWithPixelPercentageArrayConverter : _JsonDeserializerConverter<List<IValueOption>>
    {
        public _ValueOptionWithPixelPercentageArrayConverter(bool strictMode)
            : base(strictMode)
        {
        }

        public override List<IValueOption>? _fromJson(JsonElement json, _JsonDeserializerSettings option)
        {
            if (_isNull(json))
            {
                return null;
            }

            return _ArrayConverter._toArrayOption<IValueOption>(
                json,
                option,
                null,
                (j, s) => new _ValueOptionWithPixelPercentageConverter(_strictMode, 0, null, true, false)._fromJson(j, s),
                false);
        }
    }
}
