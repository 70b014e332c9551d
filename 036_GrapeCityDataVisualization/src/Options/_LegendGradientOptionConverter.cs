/*
 * Builds a legend gradient option from JSON. A boolean creates an option whose enabled flag is set
 * from that boolean, and an object has its properties copied onto a new option.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _LegendGradientOptionConverter : _BaseOptionConverter<ILegendGradientOption>
	{
		public _LegendGradientOptionConverter(bool strictMode) : base(strictMode) { }

		public override ILegendGradientOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			if (_Utility._isNull(json))
				return null;

			if (_Utility._isBoolean(json))
				return new _LegendGradientOption(null, settings.strictMode)
				{
					enabled = _Utility._isTrue(json)
				};

			if (_Utility._isObject(json))
				return _Utility._assignOptionObject(new _LegendGradientOption(null, settings.strictMode), json, settings);

			// Other input is reported via _processError and gives null. Null itself gives null
			// with no report.
			_processError(json, settings);
			return null;
		}
	}
}
