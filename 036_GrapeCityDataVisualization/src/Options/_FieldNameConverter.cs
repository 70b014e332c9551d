/*
 * Reads a list of field names from JSON, accepting either an array of strings or one
 * comma-separated string. Array items that are not strings are reported through _processError and
 * left out, while the string items keep their order.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
	/** @hidden */
	public class _FieldNameConverter : _JsonDeserializerConverter<List<string /*FieldName*/>>
	{
		public _FieldNameConverter(bool strictMode) : base(strictMode) { }

		public override List<string /*FieldName*/> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			if (_Utility._isNull(json))
				return null;

			if (_Utility._isArray(json))
			{
				var lst = new List<string /*FieldName*/>();
				foreach (var t in _Utility._toArray(json))
				{
					if (_Utility._isString(t))
						lst.push(_Utility._toString(t));
					else
						_processError(t, settings);
				}

				return lst;
			}

			if (_Utility._isString(json))
				return _split(_Utility._toString(json));

			_processError(json, settings);
			return null;
		}

		/// <summary>
		/// Splitting goes through _EscapedCharacterStringUtility, and each piece is trimmed and
		/// normalized before it is added. For example, "a, b" splits into two pieces, and the
		/// second is trimmed.
		/// </summary>
		private List<string /*FieldName*/> _split(string value)
		{
			var lst = new List<string /*FieldName*/>();
			foreach (var t in _EscapedCharacterStringUtility._split(value, ","))
			{
				var item = _EscapedCharacterStringUtility._normalize(_EscapedCharacterStringUtility._trim(t));
				lst.push(item);
			}

			return lst;
		}
	}
}
