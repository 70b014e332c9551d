/*
 * Holds a pair of lightness values for a legend, and each assignment passes through a number
 * validator before the value is stored. The constructor seeds 0.25 and 0.75, matching the defaults
 * given in the converter attributes. It then applies an optional JSON element.
 */
using GrapeCity.DataVisualization.Chart;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
    public partial class _LightnessLegendArgumentsOption : _Option, ILightnessLegendArgumentsOption
    {
        #region properties

        private double _minLightness;

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), false, 0.25)]
        [Validator(typeof(_NumberValidator), false, 0, 1, true)]
        public double minLightness
        {
            get { return _minLightness; }
            set
            {
                var propName = "minLightness";
                // The validator is built with the arguments 0 and 1, the same numbers as in the
                // Validator attribute above, so the two must be changed together. Its returned
                // value, not the raw input, is what gets stored.
                value = (new _NumberValidator(0 == 1, 0, 1, 1 == 1, 0 == 0)).validate(value, propName, this);

                if (_minLightness != value)
                {
                    _minLightness = value;
                }
            }
        }

        private double _maxLightness;

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), false, 0.75)]
        [Validator(typeof(_NumberValidator), false, 0, 1, true)]
        public double maxLightness
        {
            get { return _maxLightness; }
            set
            {
                var propName = "maxLightness";
                // This value is validated the same way as minLightness and independently of it.
                value = (new _NumberValidator(0 == 1, 0, 1, 1 == 1, 0 == 0)).validate(value, propName, this);

                if (_maxLightness != value)
                {
                    _maxLightness = value;
                }
            }
        }

        #endregion

        // constructor and serializer
        public _LightnessLegendArgumentsOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // Defaults are set before deserialization so that JSON values, when present, replace
            // them rather than being overwritten afterwards.
            _minLightness = 0.25;
            _maxLightness = 0.75;

            if (option != null)
            {
                _Serializer.FromJsonTo(this, option, strictMode);
            }

        }
    }
}
