/*
 * Checks a string against two flags, one allowing null and one allowing the empty string, and both
 * are on by default.
 */
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 實作一個處理的函式驗證 'string' 的類別
	/// </summary>
	public class _StringValidator : _BaseValidator<string>
	{
		private bool _acceptNull;
		private bool _acceptsEmpty;
		public _StringValidator(bool strictMode, bool acceptNull = true, bool acceptsEmpty = true) : base(strictMode)
		{
			this._acceptNull = acceptNull;
			this._acceptsEmpty = acceptsEmpty;
		}
		/// <summary>
		/// 驗證函式
		/// </summary>
		/// <param name="value">要驗證的值</param>
		/// <param name="propName">指定驗證來自哪個屬性</param>
		/// <param name="instance">指定驗證來自哪個物件</param>
		/// <returns>經過驗證後的的物件</returns>
		public override string validate(string value, string propName, object instance)
		{
			// A rejected null is reported and returned straight away as "", so the empty-string
			// rule below is never applied to it.
			if (value == null) { if (!this._acceptNull) { this._processError(value, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.StringValueRequired); return ""; } }
			// A rejected empty string comes back as null, the reverse of the null case above.
			if (value == "") { if (!this._acceptsEmpty) { this._processError(value, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.UnexpectedValue); return null; } }
			return value;
		}
	}
}
