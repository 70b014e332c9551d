/*
 * Configures an exponential trendline overlay with an optional intercept and a forecast
 * sub-option. The type is pinned to "exponential": the constructor sets it and the setter ignores
 * writes. forecast is created in the constructor, and the setter replaces a null with a new
 * _TrendlineForecastOption, so the property never returns null. intercept passes through
 * _InterceptValidator before being stored.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _ExponentialTrendlineOverlayOption : _TrendlineOverlayOption, IExponentialTrendlineOverlayOption
    {
        private double? _intercept;
        private ITrendlineForecastOption _forecast;

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public override string type
        {
            get  { return base.__type; }
            set {
            }
        }

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TrendlineForecastOption")]
        public ITrendlineForecastOption forecast
        {
            get => this._forecast;
            set
            {
                // Because _forecast is non-null from construction onward, assigning null always
                // passes this check and installs a fresh default forecast, discarding the previous
                // settings.
                if (this._forecast != value)
                {
                    if (value == null)
                    {
                        value = new _TrendlineForecastOption();
                    }
                    this._forecast = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_InterceptValidator), true)]
        public double? intercept
        {
            get => _intercept;
            set
            {
                // Stores the validator's result in place of the raw argument, and compares against
                // that result.
                value = new _InterceptValidator(true).validate(value, nameof(intercept), this);
                if (_intercept != value)
                {
                    _intercept = value;
                }
            }
        }

        public _ExponentialTrendlineOverlayOption(JsonElement? option = null, bool? strictMode = null)
            : base(null, strictMode)
        {
            this.__type = "exponential";
            this._intercept = null;
            // Starts non-null so that callers can read forecast settings without a null check.
            this._forecast = new _TrendlineForecastOption();

            if (option != null)
            {
                _OptionDeserializer.deserialize<_ExponentialTrendlineOverlayOption>(this, option, strictMode);
            }
        }
    }
}
