/*
 * Reads a JSON array of integers by passing each element through a number converter that accepts
 * only integers, then casts the nullable results to int.
 */
using System.Text.Json;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 將 Json 轉換為 'int[]' 物件的類別。
	/// </summary>
	public class _IntegerArrayConverter : _JsonDeserializerConverter<List<int>>
	{
		public _IntegerArrayConverter(bool strictMode) : base(strictMode) { }
		public override List<int> _fromJson(JsonElement json, _JsonDeserializerSettings option)
		{
			var array = _ArrayConverter._toArrayOption<double?>(json, option, null, (element, setting) => _System__JsonDeserializers.number(_strictMode, isInteger: true, errorCode: GrapeCity.DataVisualization.Chart.ErrorCode.IntegerValueRequired)._fromJson(element, setting));
			// A null result from _toArrayOption stays null because of the ?. operator, and each
			// checked value such as 3.0 is cast to 3.
			return array?.map(number => (int)number.Value);
		}
	}
}
