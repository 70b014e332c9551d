using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Reads stroke widths: one number sets all four sides, an object sets them one by one.
    /// </summary>
    public class _StrokeWidthOptionConverter : _JsonDeserializerConverter<IStrokeWidthOption>
    {
        public _StrokeWidthOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override IStrokeWidthOption _fromJson(System.Text.Json.JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json.IsNullJsonElement())
            {
                return null;
            }
            if (json._isNumber())
            {
                double width = json._getNumber();
                return new _StrokeWidthOption(null, settings.strictMode)
                {
                    left = width,
                    right = width,
                    top = width,
                    bottom = width
                };
            }
            if (json._isObject())
            {
                return new _StrokeWidthOption(json, settings.strictMode);
            }
            _processError(json, settings, ErrorCode.TYPE_UNEXPECTED);
            return null;
        }
    }
}
