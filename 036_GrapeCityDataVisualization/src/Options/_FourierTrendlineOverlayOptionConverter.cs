/*
 * Recognises and builds a Fourier trendline overlay option from JSON. _canConvert accepts the
 * input only when the base overlay check passes and the type property is the string
 * fourierTrendline. _fromJson then fills a new option from the object.
 */
using System;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
	public class _FourierTrendlineOverlayOptionConverter : _OverlayOptionConverter
	{
		public _FourierTrendlineOverlayOptionConverter(bool strictMode) : base(strictMode) { }

		public override bool _canConvert(Type typeToConvert, JsonElement json, _JsonDeserializerSettings settings)
		{
			if (!base._canConvert(typeToConvert, json, settings))
				return false;

			if (_Utility._hasProperty(json, _SerializationNames._FourierTrendlineOverlayOption.type))
			{
				var prop = _Utility._getProperty(json, _SerializationNames._FourierTrendlineOverlayOption.type);
				if (_Utility._isString(prop) && _Utility._toString(prop) == _ValueNames._ChartTypes.fourierTrendline)
					return true;
			}

			return false;
		}

		public override IOverlayOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			// Null gives null quietly; non-object input is reported through _processError and
			// gives null.
			if (_Utility._isNull(json))
				return null;

			if (_Utility._isObject(json))
				return _Utility._assignOptionObject(new _FourierTrendlineOverlayOption(null, settings.strictMode), json, settings);

			_processError(json, settings);
			return null;
		}
	}
}
