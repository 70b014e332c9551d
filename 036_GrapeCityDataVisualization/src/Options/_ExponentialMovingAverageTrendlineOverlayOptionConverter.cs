/*
 * Recognises and builds the overlay option for an exponential moving average trendline from JSON.
 * A caller checks _canConvert first, which runs the base overlay check and then requires the type
 * property to match. _fromJson then creates a new option from a JSON object and leaves the copying
 * of its properties to _Utility._assignOptionObject.
 */
using System;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
	public class _ExponentialMovingAverageTrendlineOverlayOptionConverter : _OverlayOptionConverter
	{
		public _ExponentialMovingAverageTrendlineOverlayOptionConverter(bool strictMode) : base(strictMode) { }

		public override bool _canConvert(Type typeToConvert, JsonElement json, _JsonDeserializerSettings settings)
		{
			if (!base._canConvert(typeToConvert, json, settings))
				return false;

			if (_Utility._hasProperty(json, _SerializationNames._ExponentialMovingAverageTrendlineOverlayOption.type))
			{
				var prop = _Utility._getProperty(json, _SerializationNames._ExponentialMovingAverageTrendlineOverlayOption.type);
				// Both conditions must hold: a non-string type or any other chart type name falls
				// through to false.
				if (_Utility._isString(prop) && _Utility._toString(prop) == _ValueNames._ChartTypes.exponentialMovingAverageTrendline)
					return true;
			}

			return false;
		}

		public override IOverlayOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			if (_Utility._isNull(json))
				return null;

			if (_Utility._isObject(json))
				return _Utility._assignOptionObject(new _ExponentialMovingAverageTrendlineOverlayOption(null, settings.strictMode), json, settings);

			_processError(json, settings);
			return null;
		}
	}
}
