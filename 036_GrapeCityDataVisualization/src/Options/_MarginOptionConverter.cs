/*
 * Reads a margin from JSON in one of three forms: a string handed to _parse, a single number
 * applied to every side, or an object whose fields are filled into a new _MarginOption.
 */
using System;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Options
{
    public partial class _MarginOptionConverter : _JsonDeserializerConverter<IMarginOption>
    {
        public _MarginOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override global::GrapeCity.DataVisualization.Options.IMarginOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            double allos = default(double);
            JsonElement? default_ = default(JsonElement?);
            if (json.IsNullJsonElement())
            {
                return null;
            }
            if (json._isString())
            {
                // If _parse gives null, the string passes the number and object checks and ends in
                // the TYPE_UNEXPECTED report below.
                var options = _parse(json._getString(), settings);
                if (options != null)
                {
                    return options;
                }
            }
            if (json._isNumber())
            {
                // One number sets all four sides, so 8 gives left, right, top and bottom of 8.
                allos = json._getNumber();
                return new _MarginOption(default_, settings.strictMode)
                {
                    left = allos,
                    right = allos,
                    top = allos,
                    bottom = allos
                };
            }
            if (json._isObject())
            {
                // Arrays are answered with null and no error report.
                if (json.IsArray())
                {
                    return default;
                }
                return _OptionPopulator._populate(new _MarginOption(default_, settings.strictMode), json, settings);
            }
            _processError(json, settings, ErrorCode.TYPE_UNEXPECTED);
            return null;
        }


    }

}
