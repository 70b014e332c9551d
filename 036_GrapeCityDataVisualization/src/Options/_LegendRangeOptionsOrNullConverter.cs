/*
 * Reads legend range options from JSON into a list. A single value is wrapped, so one object and a
 * one-element array give the same result.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
	/** @hidden */
	public class _LegendRangeOptionsOrNullConverter : _JsonDeserializerConverter<List<ILegendRangeOption>>
	{
		public _LegendRangeOptionsOrNullConverter(bool strictMode) : base(strictMode) { }

		public override List<ILegendRangeOption> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			// Only a top-level null returns null; any other input returns a list, possibly empty.
			if (_Utility._isNull(json))
				return null;

			var arr = _Utility._isArray(json) ? _Utility._toArray(json) : new List<JsonElement>() { json };
			var lst = new List<ILegendRangeOption>();
			foreach (var item in arr)
			{
				// A null item ends the loop, so the items after it are dropped: for [a, null, b]
				// only a is kept.
				if (_Utility._isNull(item))
					break;

				// Items that are not objects are reported and skipped, and the loop continues.
				if (_Utility._isObject(item))
				{
					var t = _Utility._assignOptionObject(new _LegendRangeOption(null, settings.strictMode), item, settings);
					lst.push(t);
				}
				else
					_processError(item, settings);
			}

			return lst;
		}
	}
}
