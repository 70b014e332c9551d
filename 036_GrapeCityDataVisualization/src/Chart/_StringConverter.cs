/*
 * Reads a JSON string as a C# string. An absent element gives null, and any other JSON kind is
 * reported as UnexpectedValue and also gives null.
 */
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 將 Json 轉換為 string 物件的類別
	/// </summary>
	public class _StringConverter : _JsonDeserializerConverter<string>
	{
		public _StringConverter(bool strictMode) : base(strictMode) { }
		public override string _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			if (json._isNoneOrUndefined()) return null;
			if (json._isString()) return json._getString();
			this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.UnexpectedValue);
			return null;
		}
	}
}
