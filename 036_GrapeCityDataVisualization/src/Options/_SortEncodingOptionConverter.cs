using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Reads a sort encoding from its JSON object.
    /// </summary>
    public class _SortEncodingOptionConverter : _BaseOptionConverter<ISortEncodingOption>
    {
        public _SortEncodingOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override ISortEncodingOption _fromJson(System.Text.Json.JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json.IsNullJsonElement())
            {
                return null;
            }
            if (json._isObject())
            {
                return new _SortEncodingOption(json, settings.strictMode);
            }
            _processError(json, settings, ErrorCode.TYPE_UNEXPECTED);
            return null;
        }
    }
}
