/*
 * Configures a linear trendline overlay with an optional intercept and a forecast sub-option. The
 * type getter returns the __type that the constructor sets to "linearTrendline", and it ignores
 * writes. The setter swaps a null forecast for a new default _TrendlineForecastOption, and the
 * constructor creates one up front before reading an optional JSON element.
 */
using GrapeCity.DataVisualization.Chart;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
    public partial class _LinearTrendlineOverlayOption : _TrendlineOverlayOption, ILinearTrendlineOverlayOption
    {
        #region properties

        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), true)]
        public override string type
        {
            get
            {
                return __type;
            }

            set
            {
                // noop
            }
        }

        private double? _intercept;

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), true)]
        public double? intercept
        {
            get { return _intercept; }
            set
            {
                if (_intercept != value)
                {
                    _intercept = value;
                }
            }
        }

        private ITrendlineForecastOption _forecast;

        [_JsonDeserializerConverterAttribute(typeof(_OptionConverter), false, "_TrendlineForecastOption")]
        public ITrendlineForecastOption forecast
        {
            get { return _forecast; }
            set
            {
                // Example: assigning null while a forecast is present makes the inequality true,
                // so a fresh _TrendlineForecastOption is stored instead of null.
                if (_forecast != value)
                {
                    _forecast = value == null ? new _TrendlineForecastOption() : value;
                }
            }
        }

        #endregion

        // constructor and serializer
        public _LinearTrendlineOverlayOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            __type = "linearTrendline";
            // Intercept starts as null. Its setter stores any double or null without validation.
            _intercept = null;
            _forecast = new _TrendlineForecastOption();

            if (option != null)
            {
                _Serializer.FromJsonTo(this, option, strictMode);
            }
        }
    }
}
