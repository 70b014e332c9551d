/*
 * Builds a hover animation option from JSON, where a boolean acts as a switch and an object
 * supplies the settings.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _HoverAnimationOptionConverter : _BaseOptionConverter<IHoverAnimationOption>
	{
		public _HoverAnimationOptionConverter(bool strictMode) : base(strictMode) { }

		public override IHoverAnimationOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			if (_Utility._isNull(json))
				return null;

			// true yields a default option, while false yields null, the same result as JSON null,
			// and raises no error.
			if (_Utility._isBoolean(json))
				return _Utility._isTrue(json) ? new _HoverAnimationOption(null, settings.strictMode) : null;

			if (_Utility._isObject(json))
				return _Utility._assignOptionObject(new _HoverAnimationOption(null, settings.strictMode), json, settings);

			_processError(json, settings);
			return null;
		}

	}
}
