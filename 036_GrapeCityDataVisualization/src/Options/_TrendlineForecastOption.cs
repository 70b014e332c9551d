using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _TrendlineForecastOption : _Option, ITrendlineForecastOption, IOption
	{
		private double _forwardPeriod;

		private double _backwardPeriod;

		/// <summary><para>
		/// Gets or sets backward period.
		/// Data source points are not added to forecast data,
		/// only points of backward extension (calculated trend line) are displayed.
		/// </para>
		/// <para>
		/// Measured in axis value units (milliseconds in case of datetime axis; index of point in case of non-datetime axis).
		/// </para></summary>
		[_JsonDeserializerConverter(typeof(_NumberConverter), new object[] { true, 0 })]
		[Validator(typeof(_NumberValidator), new object[] { true, 0, null, true })]
		public double backwardPeriod
		{
			get
			{
				return _backwardPeriod;
			}
			set
			{
				value = new _NumberValidator(true, 0.0, null).validate(value, "backwardPeriod", this);
				_backwardPeriod = value;
			}
		}

		/// <summary><para>
		/// Gets or sets forward (forecast) period.
		/// </para>
		/// <para>
		/// Measured in axis value units (milliseconds in case of datetime axis; index of point in case of non-datetime axis).
		/// </para></summary>
		[_JsonDeserializerConverter(typeof(_NumberConverter), new object[] { true, 0 })]
		[Validator(typeof(_NumberValidator), new object[] { true, 0, null, true })]
		public double forwardPeriod
		{
			get
			{
				return _forwardPeriod;
			}
			set
			{
				value = new _NumberValidator(true, 0.0, null).validate(value, "forwardPeriod", this);
				_forwardPeriod = value;
			}
		}

		public _TrendlineForecastOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null)
			: base(null, strictMode)
		{
			_forwardPeriod = 0.0;
			_backwardPeriod = 0.0;
			if (option.HasValue)
			{
				global::b.a<_TrendlineForecastOption>(this, option, strictMode);
			}
		}
	}
}
