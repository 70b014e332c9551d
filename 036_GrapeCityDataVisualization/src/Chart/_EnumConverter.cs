/*
 * Converts a JSON string or number into the int value of the enum type given at construction,
 * using _toEnumValueOrNull. A missing element yields the default value.
 */
using System;
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 將 Json 轉換為 'int?' 物件的類別。
	/// </summary>
	public class _EnumConverter : _JsonDeserializerConverter<int?>
	{
		private Type _types;
		private int? _defaultValue;
		public _EnumConverter(bool strictMode, Type enumType, int? defaultValue = null) : base(strictMode)
		{
			this._types = enumType;
			this._defaultValue = defaultValue;
		}
		public override int? _fromJson(System.Text.Json.JsonElement json, _JsonDeserializerSettings settings)
		{
			if (json._isNoneOrUndefined()) return this._defaultValue;
			if (json._isString() || json._isNumber())
			{
				int? value = _AnyTypeExtension._toEnumValueOrNull(json, this._types);
				if (value.HasValue) return value;
			}
			// Reached for other JSON kinds, and also for strings or numbers that the enum lookup
			// returns null for. In non-strict mode the default is then returned.
			this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.UnexpectedValue);
			return this._defaultValue;
		}
	}
}
