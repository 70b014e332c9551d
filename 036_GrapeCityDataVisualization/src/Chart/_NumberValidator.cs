/*
 * Validates a non-nullable double by delegating to an inner _NumberOrNullValidator that has
 * inclusive bounds and the same strict mode, autoCorrect and integer settings.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 實作一個處理的函式驗證 'double' 的類別
	/// </summary>
	public class _NumberValidator : _BaseValidator<double>
	{
		private _NumberOrNullValidator _validator;
		public _NumberValidator(bool strictMode, double? min = null, double? max = null, bool autoCorrect = false, bool isInteger = false) : base(strictMode)
		{
			this._validator = new _NumberOrNullValidator(strictMode, min, max, autoCorrect, isInteger, false, false);
		}
		/// <summary>
		/// 驗證函式
		/// </summary>
		/// <param name="value">要驗證的值</param>
		/// <param name="propName">指定驗證來自哪個屬性</param>
		/// <param name="instance">指定驗證來自哪個物件</param>
		/// <returns>經過驗證後的的物件</returns>
		public override double validate(double value, string propName, object instance)
		{
			// The double is passed in as double?, so the inner validator's correction decides the
			// result; for example, 12 with max 10 and autoCorrect returns 10.
			return this._validator.validate(value, propName, instance).Value;
		}
	}
}
