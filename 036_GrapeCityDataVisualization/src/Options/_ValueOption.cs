using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _ValueOption : _Option, IValueOption, IOption
	{
		private double _value;

		private ValueOptionType _type;

		/// <summary>
		/// Gets or sets the type of the value.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_EnumConverter), new object[] { true, typeof(ValueOptionType), ValueOptionType.Pixel })]
		public ValueOptionType type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		/// <summary>
		/// Gets or sets value. Pixel value are not supported.
		/// Step value must be greater or equal than step value of the following options:
		/// chart.xAxis.step, chart.xAxis.timeStep (if it's not 0) or chart.yAxis.step.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_NumberConverter), new object[] { true, 0 })]
		public double value
		{
			get
			{
				return _value;
			}
			set
			{
				if (this._value != value)
				{
					this._value = value;
				}
			}
		}

		public _ValueOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null)
			: base(null, strictMode)
		{
			_value = 0.0;
			_type = ValueOptionType.Pixel;
			if (option.HasValue)
			{
				global::b.a<_ValueOption>(this, option, strictMode);
			}
		}
	}
}
