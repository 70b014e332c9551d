/*
 * Checks a list of doubles against an optional exact length and an optional inclusive min/max
 * range, and returns the list, a list cut to that length, or null. Every problem is reported as
 * UnexpectedValue. Any NaN or out-of-range element rejects the whole list instead of being
 * corrected.
 */
using System.Text.Json;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using System.Linq;
using System;
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 實作一個處理的函式驗證 'double[]' 的類別
	/// </summary>
	public class _NumberArrayValidator : _BaseValidator<List<double>>
	{
		private readonly int? _length;
		private readonly double? _min;
		private readonly double? _max;
		/// <summary>
		/// When this is false, an empty list still goes through the length check, so with a length
		/// set it is reported and becomes null.
		/// </summary>
		private readonly bool _acceptyEmptyArray;
		public _NumberArrayValidator(bool strictMode, int? length = null, double? min = null, double? max = null, bool acceptyEmptyArray = false) : base(strictMode)
		{
			this._length = length;
			this._min = min;
			this._max = max;
			this._acceptyEmptyArray = acceptyEmptyArray;
		}
		/// <summary>
		/// 驗證函式
		/// </summary>
		/// <param name="value">要驗證的值</param>
		/// <param name="propName">指定驗證來自哪個屬性</param>
		/// <param name="instance">指定驗證來自哪個物件</param>
		/// <returns>經過驗證後的的物件</returns>
		public override List<double> validate(List<double> value, string propName, object instance)
		{
			if (value == null) return value;
			if (value.Count == 0) { if (this._acceptyEmptyArray) return value; }
			if (this._length != null)
			{
				// Example with length 3: [1, 2, 3, 4] is reported, cut to [1, 2, 3], and still
				// checked element by element below.
				if (value.Count > this._length) { this._processError(value, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.UnexpectedValue); value = value.slice(0, this._length.Value); }
				if (value.Count < this._length) { this._processError(value, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.UnexpectedValue); return null; }
			}
			for (int i = 0; i < value.Count; i++)
			{
				// NaN is caught here before the bounds are tried, since NaN compares false against
				// both _min and _max.
				if (Functions.isNaN(value[i])) { this._processError(value, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.UnexpectedValue); return null; }
				if (this._min != null)
				{
					if (value[i] < this._min) { this._processError(value, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.UnexpectedValue); return null; }
				}
				if (this._max != null)
				{
					if (value[i] > this._max) { this._processError(value, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.UnexpectedValue); return null; }
				}
			}
			return value;
		}
	}
}
