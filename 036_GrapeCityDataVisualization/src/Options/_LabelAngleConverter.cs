/*
 * Reads label angles from JSON into a list of nullable numbers. A single number gives a one-item
 * list and a string is split on commas. An array has each item read by a _NumberConverter that
 * reports errors as labelAngleTypeInvalid. Null gives an empty list.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
	/** @hidden */
	public class _LabelAngleConverter : _JsonDeserializerConverter<List<double?>>
	{
		public _LabelAngleConverter(bool strictMode) : base(strictMode) { }

		public override List<double?> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			var lst = new List<double?>();

			if (_Utility._isNull(json))
				return new List<double?>();
			else if (_Utility._isNumber(json))
				lst.push(_Utility._toNumber(json));
			else if (_Utility._isString(json))
			{
				foreach (var t in _Utility._toString(json).split(","))
				{
					var value = t.trim();
					// A trimmed piece is parsed only if it is a non-empty run of digits with an
					// optional sign. Otherwise a null entry keeps its slot, so "45, x,-30" gives
					// 45, null, -30.
					if (value != "" && new RegExp(@"^[-+]?[0-9]*$").test(value))
						lst.push(Functions.parseInt(value));
					else
						lst.push((double?)null);
				}
			}
			else if (_Utility._isArray(json))
			{
				foreach (var t in _Utility._toArray(json))
					lst.push(new _NumberConverter(_strictMode, null, false, ErrorCode.labelAngleTypeInvalid)._fromJson(t, settings));
			}
			else
				_processError(json, settings);

			return lst;
		}
	}
}
