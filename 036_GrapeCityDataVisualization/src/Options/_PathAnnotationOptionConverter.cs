/*
 * Recognizes and builds path annotation overlay options. _canConvert accepts JSON only when the
 * base check passes, a "points" key exists and "type" is the string "path". _fromJson then fills a
 * new _PathAnnotationOption through the shared overlay base-property conversion.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
	public class _PathAnnotationOptionConverter : _OverlayOptionConverter
	{
		public _PathAnnotationOptionConverter(bool strictMode) : base(strictMode)
		{
		}
		public override bool _canConvert(System.Type typeToConvert, JsonElement json, _JsonDeserializerSettings settings)
		{
			if (!base._canConvert(typeToConvert, json, settings))
				return false;
			// "points" is only checked for presence here, not parsed.
			if (json.Has("type"))
			{
				if (json.Has("points"))
				{
					var type = json.Get("type");
					if (type.IsString())
					{
						if (type.String() == "path")
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		public override IOverlayOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			if (json.IsNull())
			{
				return null;
			}
			if (json.IsObject())
			{
				return _OverlayOptionExtension._convertBaseProperties(new _PathAnnotationOption(null, settings.strictMode), json, settings);
			}
			this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
			return null;
		}
	}
}
