/*
 * Configures a simple moving average trendline overlay whose type is fixed to simpleMovingAverage
 * and whose period is an optional number that is checked on every assignment.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _SimpleMovingAverageTrendlineOverlayOption : _TrendlineOverlayOption, ISimpleMovingAverageTrendlineOverlayOption{
		[_JsonDeserializerConverter(typeof(_StringConverter), true)]
		public override string type
		{
			get
			{
				return __type;
			}
			// Assignments are discarded, so type keeps the value set in the constructor.
			set
			{
			}
		}

		private double? __period;

		[_JsonDeserializerConverter(typeof(_NumberConverter), true, null, true)]
		[Validator(typeof(_NumberOrNullValidator), true, 2, null, false, true)]
		public double? period
		{
			get
			{
				return this.__period;
			}
			set
			{
				// The validator's result, not the raw input, is what gets stored. Its arguments
				// match the Validator attribute above, so change the two together.
				value = new _NumberOrNullValidator(true, 2, null, false, true, false, false).validate(value,"period",this);
				if (this.__period == null || this.__period != value)
				{
					this.__period = value;
				}
			}
		}

		public _SimpleMovingAverageTrendlineOverlayOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
		{
			__type = "simpleMovingAverage";
			this.__period = null;
			if (option.HasValue)
			{
				base._setFromJson(this, option.Value, strictMode);
			}
		}
	}
}
