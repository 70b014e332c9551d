/*
 * Turns a JSON color stop setting into a list of color stop options, accepting a single object or
 * an array whose items are strings or objects. A null or undefined element yields an empty list.
 * Any other element that is neither an array nor an object, including a bare top-level string, is
 * reported as INVALID_COLOR and also yields an empty list. Each item goes through
 * _toColorStopOption, and rejected items are reported and skipped so the rest still load.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
	#region  ColorStopOptionConverter
    /// <summary>
    /// Provides methods used to convert a IColorStopOption.
    /// </summary>
    public class _ColorStopOptionConverter : _BaseOptionConverter<List<IColorStopOption>>
    {        
        public _ColorStopOptionConverter(bool strictMode) : base(strictMode)
        {       
        }

        public override List<IColorStopOption> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            var result = new List<IColorStopOption>();

            if (((JsonElement?)json).IsNullOrUndefined())
            {
                return result;
            }

            List<JsonElement> jsons = null;

            if (json.IsArray())
            {
                jsons = json.GetArray();
            }
            else if (json.IsObject())
            {
                jsons = new List<JsonElement>() { json };
            }

            if (jsons == null)
            {
                this._processError(json, settings, ErrorCode.INVALID_COLOR);
                return result;
            }

			foreach (var option in jsons)
			{
				var _colorStopOption = this._toColorStopOption(option, settings);

				if (_colorStopOption == null) {
					this._processError(option, settings, ErrorCode.INVALID_COLOR);
					continue;
				}

				result.push(_colorStopOption);
			}

			return result;
        }

		/// <summary>
		/// Strings are parsed by _ColorOptionConverterUtility. Objects are rejected when they are
		/// empty or when they still have no color after being populated. Other JSON kinds return
		/// null.
		/// </summary>
		private IColorStopOption _toColorStopOption(JsonElement _, _JsonDeserializerSettings settings)
		{
			if (_.IsString()) {
				return _ColorOptionConverterUtility._toColorStopOptionFromString(_.GetString(), settings);
			} else if (_.IsObject()) {

				if (_.IsEmptyObject()) {
					return null;
				}

				var option = new _ColorStopOption(null, settings.strictMode);

				option._fromJsonObject(_, settings);

				if (option.color == null) {
					return null;
				}

				return option;
			}

			return null;
		}
    }
    #endregion  ColorStopOptionConverter
}
