/*
 * Holds one legend range entry as a title string and a nullable number named to. Both fields are
 * reset to null and then filled from an optional JSON element through the shared serializer.
 */
using GrapeCity.DataVisualization.Chart;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
    public partial class _LegendRangeOption : _Option, ILegendRangeOption
    {
        #region properties

        private string _title;

        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), true)]
        public string title
        {
            get { return _title; }
            set
            {
                // The write is skipped when the incoming string equals the stored one. Null is
                // stored like any other value.
                if (_title != value)
                {
                    _title = value;
                }
            }
        }

        private double? _to;

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), true)]
        public double? to
        {
            get { return _to; }
            set
            {
                if (_to != value)
                {
                    _to = value;
                }
            }
        }

        #endregion

        // constructor and serializer
        public _LegendRangeOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _title = null;
            _to = null;

            // Deserialization runs after the fields are reset, so values read from JSON replace
            // the null defaults. The base constructor receives null, so no JSON is applied before
            // this point.
            if (option != null)
            {
                _Serializer.FromJsonTo(this, option, strictMode);
            }

        }
    }
}
