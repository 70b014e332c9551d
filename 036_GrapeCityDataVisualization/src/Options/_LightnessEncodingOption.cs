/*
 * Adds an optional aggregate enum to the encoding option. The value starts as null and is then
 * read from an optional JSON element, using the enum converter given the Aggregate type.
 */
using GrapeCity.DataVisualization.Chart;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
    public partial class _LightnessEncodingOption : _EncodingOption, ILightnessEncodingOption
    {
        #region properties

        private Aggregate? _aggregate;

        [_JsonDeserializerConverterAttribute(typeof(_EnumConverter), true, typeof(Aggregate))]
        public Aggregate? aggregate
        {
            get { return _aggregate; }
            set
            {
                if (_aggregate != value)
                {
                    _aggregate = value;
                }
            }
        }

        #endregion

        // constructor and serializer
        public _LightnessEncodingOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _aggregate = null;

            // A null option leaves aggregate at the null set just above.
            if (option != null)
            {
                _Serializer.FromJsonTo(this, option, strictMode);
            }

        }
    }
}
