/*
 * Reads a JSON element as a nullable bool, and returns the stored default when the element is
 * absent or is not a boolean.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 將 Json 轉換為 'bool?' 物件的類別。
	/// </summary>
	public class _BooleanConverter : _JsonDeserializerConverter<bool?>
	{
		private bool? _defaultValue;
		public _BooleanConverter(bool strictMode, bool? defaultValue = null) : base(strictMode) { this._defaultValue = defaultValue; }
		public override bool? _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			if (json._isNoneOrUndefined()) return this._defaultValue;
			if (json._isBoolean()) return json._getBoolean();
			this._processError(json, settings, ErrorCode.BooleanValueRequired);
			// This line is reached only when strict mode is off, because _processError throws
			// OptionError in strict mode.
			return this._defaultValue;
		}
	}
}
