/*
 * Builds a format option from JSON. A bare string becomes a new option whose value is that string,
 * and an object has its properties copied onto a new option.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _FormatOptionConverter : _BaseOptionConverter<IFormatOption>
	{
		public _FormatOptionConverter(bool strictMode) : base(strictMode) { }

		public override IFormatOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			if (_Utility._isNull(json))
				return null;

			if (_Utility._isString(json))
				return new _FormatOption(null, settings.strictMode)
				{
					value = _Utility._toString(json)
				};

			if (_Utility._isObject(json))
				return _Utility._assignOptionObject(new _FormatOption(null, settings.strictMode), json, settings);

			// Null gives null with no report, and any other input is reported and gives null.
			_processError(json, settings);
			return null;
		}
	}
}
