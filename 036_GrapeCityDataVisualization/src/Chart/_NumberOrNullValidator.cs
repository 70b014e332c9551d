/*
 * Validates a nullable double against an optional integer rule and optional min/max bounds, each
 * of which can be inclusive or exclusive. A bound breach is reported, and with autoCorrect the
 * value is set to that bound. Otherwise the value is returned unchanged after the report. Null
 * passes straight through, and NaN is reported and becomes null.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 實作一個處理的函式驗證 'double?' 的類別
	/// </summary>
	public class _NumberOrNullValidator : _BaseValidator<double?>
	{
		private readonly double? _min;
		private readonly double? _max;
		private readonly bool _autoCorrect;
		private readonly bool _isInteger;
		/// <summary>
		/// When true, a value equal to _min is rejected as well; openMax does the same for _max.
		/// </summary>
		private readonly bool openMin;
		private readonly bool openMax;
		public _NumberOrNullValidator(bool strictMode = default, double? min = null, double? max = null, bool autoCorrect = false, bool isInteger = false, bool openMin = false, bool openMax = false) : base(strictMode)
		{
			this._min = min;
			this._max = max;
			this._autoCorrect = autoCorrect;
			this._isInteger = isInteger;
			this.openMin = openMin;
			this.openMax = openMax;
		}
		/// <summary>
		/// 驗證函式
		/// </summary>
		/// <param name="value">要驗證的值</param>
		/// <param name="propName">指定驗證來自哪個屬性</param>
		/// <param name="instance">指定驗證來自哪個物件</param>
		/// <returns>經過驗證後的的物件</returns>
		public override double? validate(double? value, string propName = default, object instance = default)
		{
			// Null is returned before any rule runs, so null never counts as an error here.
			if (!value.HasValue) return default;
			if (!Functions.isNaN(value))
			{
				if (this._isInteger)
				{
					if (!_Utility._isInteger(value.Value)) { this._processError(value, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.IntegerValueRequired); return default; }
				}
				if (this._min != null && false == this.openMin)
				{
					// Example with min 5 and autoCorrect: 3 is reported as below the minimum and
					// becomes 5.
					if (value < this._min)
					{
						this._processError(value, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.DoubleValueLessThanMinimum, this._min);
						if (this._autoCorrect) value = this._min;
					}
				}
				// This branch does not test _min for null, but with a null _min the lifted <=
				// comparison is false, so openMin alone has no effect.
				if (this.openMin)
				{
					if (value <= this._min)
					{
						this._processError(value, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.DoubleValueLessThanMinimum, this._min);
						if (this._autoCorrect) value = this._min;
					}
				}
				if (this._max != null && false == this.openMax)
				{
					if (value > this._max)
					{
						this._processError(value, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.DoubleValueMoreThanMaximum, this._max);
						if (this._autoCorrect) value = this._max;
					}
				}
				if (this.openMax)
				{
					if (value >= this._max)
					{
						this._processError(value, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.DoubleValueMoreThanMaximum, this._max);
						if (this._autoCorrect) value = this._max;
					}
				}
				return value;
			}
			// Only NaN reaches this line, because null already returned at the top.
			this._processError(value, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.NumberValueRequired, value);
			return default;
		}
	}
}
