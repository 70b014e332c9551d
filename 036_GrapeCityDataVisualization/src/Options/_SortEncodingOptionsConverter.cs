using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Reads a list of sort encodings; a single object gives a list of one.
    /// </summary>
    public class _SortEncodingOptionsConverter : _JsonDeserializerConverter<List<ISortEncodingOption>>
    {
        public _SortEncodingOptionsConverter(bool strictMode) : base(strictMode)
        {
        }

        public override List<ISortEncodingOption> _fromJson(System.Text.Json.JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json.IsNullJsonElement())
            {
                return null;
            }
            var items = json._isArray() ? json._asArray() : new List<System.Text.Json.JsonElement>() { json };
            var result = new List<ISortEncodingOption>();
            var converter = new _SortEncodingOptionConverter(this._strictMode);
            foreach (var item in items)
            {
                var sort = converter._fromJson(item, settings);
                if (sort != null)
                {
                    result.Add(sort);
                }
            }
            return result;
        }
    }
}
