/*
 * Reads a JSON array of numbers and, when an expected length is set, enforces it. A mismatch is
 * reported as ArraySizeMismatch. A too-short array becomes null, and a too-long one is cut to the
 * expected length.
 */
using System.Text.Json;
using System.Collections.Generic;
using System.Linq;
using System;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 將 Json 轉換為 'double[]' 的物件。
	/// </summary>
	public class _NumberArrayConverter : _JsonDeserializerConverter<List<double>>
	{
		private readonly int? _expectedLength;
		public _NumberArrayConverter(bool strictMode, int? expectedLength = null) : base(strictMode) { this._expectedLength = expectedLength; }
		public override List<double> _fromJson(JsonElement json, _JsonDeserializerSettings option)
		{
			var array = _ArrayConverter._toArrayOption(json, option, null, (element, setting) => _System__JsonDeserializers.number(_strictMode, errorCode:GrapeCity.DataVisualization.Chart.ErrorCode.NumberValueRequired)._fromJson(element, setting).Value);
			if (array != null && _expectedLength != null)
			{
				// Example with expectedLength 2: [1, 2, 3] is reported and then sliced to [1, 2],
				// while [1] is reported and returns null.
				if (array.Count != _expectedLength) { _processError(json, option, ErrorCode.ArraySizeMismatch); if (array.Count <= _expectedLength) return null; }
				return array.slice(0, _expectedLength.Value);
			}
			return array;
		}
	}
}
