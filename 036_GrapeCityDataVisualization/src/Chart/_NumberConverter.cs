/*
 * Reads a JSON number as a nullable double and can require it to be an integer. Missing elements,
 * non-numbers, NaN and non-integers all fall back to the default value, with each case except a
 * missing element reported first.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 將 Json 轉換為 double? 物件的類別。
	/// </summary>
	public partial class _NumberConverter : _JsonDeserializerConverter<double?>
	{
		private double? _defaultValue;
		private ErrorCode _errorCode;
		private bool _isInteger;
		public _NumberConverter(bool strictMode, double? defaultValue = null, bool isInteger = false, ErrorCode errorCode = ErrorCode.LegalNumberValueRequired) : base(strictMode)
		{
			this._defaultValue = defaultValue;
			this._errorCode = errorCode;
			this._isInteger = isInteger;
		}
		public override double? _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			if (json._isNoneOrUndefined()) return this._defaultValue;
			if (json._isNumber())
			{
				double number = json._getNumber();
				if (this._isInteger)
				{
					// A non-integer always reports IntegerValueRequired, not the error code passed
					// to the constructor.
					if (!_Utility._isInteger(number)) { this._processError(json, settings, ErrorCode.IntegerValueRequired); return this._defaultValue; }
				}
				if (!Functions.isNaN(number)) return number;
			}
			// Covers both non-number JSON kinds and a number that reads as NaN.
			this._processError(json, settings, this._errorCode);
			return this._defaultValue;
		}
	}
}
