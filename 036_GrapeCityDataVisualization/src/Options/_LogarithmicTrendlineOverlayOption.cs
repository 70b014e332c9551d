/*
 * Configures a logarithmic trendline overlay, adding only a forecast sub-option to the trendline
 * base. The type discriminator is the "logarithmicTrendline" value the constructor writes into
 * __type, and the overriding property returns it and drops assignments. As in the linear
 * trendline, a null forecast assignment is swapped for a new default _TrendlineForecastOption.
 */
using GrapeCity.DataVisualization.Chart;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
    public partial class _LogarithmicTrendlineOverlayOption : _TrendlineOverlayOption, ILogarithmicTrendlineOverlayOption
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

        private ITrendlineForecastOption _forecast;

        [_JsonDeserializerConverterAttribute(typeof(_OptionConverter), false, "_TrendlineForecastOption")]
        public ITrendlineForecastOption forecast
        {
            get { return _forecast; }
            set
            {
                if (_forecast != value)
                {
                    _forecast = value == null ? new _TrendlineForecastOption() : value;
                }
            }
        }

        #endregion

        // constructor and serializer
        public _LogarithmicTrendlineOverlayOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            __type = "logarithmicTrendline";
            // Creating the default forecast before FromJsonTo gives a usable sub-option even when
            // no option is supplied.
            _forecast = new _TrendlineForecastOption();

            if (option != null)
            {
                _Serializer.FromJsonTo(this, option, strictMode);
            }
        }
    }
}
