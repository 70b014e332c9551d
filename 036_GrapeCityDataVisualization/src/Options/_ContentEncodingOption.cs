/*
 * Adds an optional aggregate to the inherited encoding settings. The constructor leaves aggregate
 * null and then passes any JSON element to _Option.expand.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _ContentEncodingOption : _EncodingOption, IContentEncodingOption, IEncodingOption, IOption
    {
        private Aggregate? _aggregate;
        [_JsonDeserializerConverter(typeof(_EnumConverter), new object[] { true, typeof(Aggregate) })]
        public Aggregate? aggregate
        {
            get
            {
                return this._aggregate;
            }
            set
            {
                // Null means no aggregate is set. The setter stores any value, null included, and
                // the null test only adds the case where both sides are null.
                if (this._aggregate == null || this._aggregate != value)
                {
                    this._aggregate = value;
                }
            }
        }

        public _ContentEncodingOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._aggregate = default;
            if (option.HasValue)
            {
                _Option.expand(this, option, strictMode);
            }
        }
    }
}
