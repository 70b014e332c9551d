/*
 * Reads a JSON array of strings, converting each element with a string converter that shares this
 * converter's strict mode.
 */
using System.Text.Json;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 將 Json 轉換為 string[] 物件的類別
	/// </summary>
	public class _StringArrayConverter : _JsonDeserializerConverter<List<string>>
	{
		public _StringArrayConverter(bool strictMode) : base(strictMode) { }
		public override List<string> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			// An absent element returns null here, before _toArrayOption is called with its new
			// empty list.
			if (json._isNoneOrUndefined()) return null;
			return _ArrayConverter._toArrayOption(json, settings, new List<string>(), _System__JsonDeserializers._string(_strictMode)._fromJson);
		}
	}
}
