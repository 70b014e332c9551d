/*
 * Reads a labels position as an enum value and also accepts a boolean.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    /** @hidden */
    public class _LabelsPositionConverter : _EnumConverter
    {
        public _LabelsPositionConverter(bool strictMode, System.Type enumType, int? defaultValue = null) : base(strictMode, enumType, defaultValue) { }

        public override int? _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (_Utility._isBoolean(json))
            {
                // true yields null and false yields the value 0. All other input goes to the base
                // enum conversion with its default.
                return _Utility._isTrue(json) ? (int?)null : 0;
            }
            else
                return base._fromJson(json, settings);
        }
    }
}
