/*
 * Carries an explicit pair of error amounts, one for the positive side and one for the negative
 * side, in the form read into an error bar's errorValues list. Both start as null. JSON, when
 * given, is applied by _OptionDeserializer after those defaults, and the setters store any
 * differing value, including null.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _ErrorValueOption : _Option, IErrorValueOption
    {
        private double? _positive;
        private double? _negative;

        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? positive
        {
            get => _positive;
            set
            {
                if (_positive != value)
                {
                    _positive = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? negative
        {
            get => _negative;
            set
            {
                if (_negative != value)
                {
                    _negative = value;
                }
            }
        }

        /// <summary>
        /// The base receives null, so option reaches only the deserializer call below.
        /// </summary>
        public _ErrorValueOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._positive = null;
            this._negative = null;

            if (option != null)
            {
                _OptionDeserializer.deserialize<_ErrorValueOption>(this, option, strictMode);
            }
        }
    }
}
