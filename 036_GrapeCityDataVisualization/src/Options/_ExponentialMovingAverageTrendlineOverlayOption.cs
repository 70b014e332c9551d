/*
 * Configures an exponential moving average trendline overlay, whose only own setting is the
 * period. The type is fixed to "exponentialMovingAverage": the constructor sets it and the type
 * setter discards writes. period starts as null, and each assignment passes through
 * _IntegerOrNullValidator, whose result is what gets stored.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _ExponentialMovingAverageTrendlineOverlayOption : _TrendlineOverlayOption, IExponentialMovingAverageTrendlineOverlayOption
    {
        private int? _period;

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public override string type
        {
            get => this.__type;
            set
            { }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true, null, true)]
        [Validator(typeof(_IntegerOrNullValidator), true)]
        public int? period
        {
            get => _period;
            set
            {
                // The validator's return value, not the argument, is compared with the current
                // period and stored.
                value = new _IntegerOrNullValidator(true, null, null, null, false).validate(value, nameof(period), this);
                if (_period != value)
                {
                    _period = value;
                }
            }
        }

        /// <summary>
        /// The base gets null, so JSON is applied only by the deserializer call after the defaults.
        /// </summary>
        public _ExponentialMovingAverageTrendlineOverlayOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this.__type = "exponentialMovingAverage";
            this._period = null;

            if (option != null)
            {
                _OptionDeserializer.deserialize<_ExponentialMovingAverageTrendlineOverlayOption>(this, option, strictMode);
            }
        }
    }
}
