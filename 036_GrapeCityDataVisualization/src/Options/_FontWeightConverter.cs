/*
 * Turns a font weight from JSON into a string. Strings pass through unchanged, while a number has
 * "00" appended to its text, so 4 becomes "400" and 7 becomes "700".
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
	/** @hidden */
	public class _FontWeightConverter : _JsonDeserializerConverter<string /*FontWeight*/>
	{
		public _FontWeightConverter(bool strictMode) : base(strictMode) { }

		public override string /*FontWeight*/ _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			if (_Utility._isNull(json))
				return null;
			if (_Utility._isString(json))
				return _Utility._toString(json);
			if (_Utility._isNumber(json))
			{
				var value = _Utility._toNumber(json);
				if (!double.IsNaN(value))
					return NumberExtension.toString(value) + "00";
			}

			// Any other input, including a NaN number, is passed to _processError and gives null.
			_processError(json, settings);
			return null;
		}
	}
}
