/*
 * Configures a Fourier trendline overlay with a forecast sub-option, an integer order and an
 * optional period. Its type is fixed at "fourierTrendline": __Initialize writes that into the
 * inherited __type field, and the type setter discards anything assigned. The order and period
 * setters run a validator and store its result.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	/** @ignore */
	public partial class _FourierTrendlineOverlayOption : _TrendlineOverlayOption, IFourierTrendlineOverlayOption
	{
		[_JsonDeserializerConverter(typeof(Chart._StringConverter), true)]
		override public string type
		{
			// The setter body is empty, so assigning type leaves __type unchanged.
			get { return __type; }
			set
			{
			}
		}

		private ITrendlineForecastOption _forecast;

		[_JsonDeserializerConverter(typeof(Chart._OptionConverter), false, "_TrendlineForecastOption")]
		public ITrendlineForecastOption forecast
		{
			get { return _forecast; }
			set
			{
				if (_forecast != value)
				{
					if (value == null)
						value = new _TrendlineForecastOption(null);
					_forecast = value;
				}
			}
		}

		private int _order;

		[_JsonDeserializerConverter(typeof(Chart._NumberConverter), true, 1, true)]
		[Validator(typeof(Chart._IntegerValidator), false, null, 1, 6, true)]
		public int order
		{
			get { return _order; }
			set
			{
				// The validator's output, not the raw value, is compared and stored; its arguments
				// match the Validator attribute, and the default order of 1 in __Initialize
				// matches the converter attribute.
				value = ((Chart._BaseValidator<int>)new Chart._IntegerValidator(false, null, 1, 6)).validate(value, "order", this);
				if (_order != value)
				{
					_order = value;
				}
			}
		}

		private int? _period;

		[_JsonDeserializerConverter(typeof(Chart._NumberConverter), true, null, true)]
		[Validator(typeof(Chart._IntegerOrNullValidator), true)]
		public int? period
		{
			get { return _period; }
			set
			{
				// Null is accepted here, and it is the default that __Initialize sets.
				value = ((Chart._BaseValidator<int?>)new Chart._IntegerOrNullValidator(true)).validate(value, "period", this);
				if (_period != value)
				{
					_period = value;
				}
			}
		}

		private void __Initialize(Chart._Void @void = null)
		{
			this.__type = "fourierTrendline";
			this._forecast = new _TrendlineForecastOption(null);
			this._order = 1;
			this._period = default(int?);
		}

		public _FourierTrendlineOverlayOption(JsonElement? option = default, bool? strictMode = default) : base(null, strictMode)
		{
			__Initialize();
			if (option != null)
				this.__init(option, strictMode);
		}
	}
}
