/*
 * Holds one color stop: a color string checked by _StringColorValidator and a nullable stop number
 * checked by _NumberOrNullValidator with bounds 0 and 1. Both start null, and JSON is applied
 * through __Initialize only when the constructor receives it.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _ColorStopOption : _Option, IColorStopOption, IOption
    {
        private string _color;
        private double? _stop;
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        [Validator(typeof(_StringColorValidator), true, false, true)]
        public string color
        {
            get
            {
                return _color;
            }
            set
            {
                value = new _StringColorValidator(true, false, true).validate(value, @"p", this);
                // When the field is null the value is stored regardless; otherwise string !=
                // compares contents and an equal string is skipped.
                if (_color == null || _color != @value)
                {
                    _color = @value;
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
        public double? stop
        {
            get
            {
                return _stop;
            }
            set
            {
                // 0 and 1 are passed as the bounds, so a stop such as 0.5 lies between them; the
                // validator's return, not the input, is what gets stored.
                value = new _NumberOrNullValidator(false, (double?)0, (double?)1, true, false, false, false).validate(value, @"p", this);
                if (_stop == null || _stop != @value)
                {
                    _stop = @value;
                }
            }
        }
        public _ColorStopOption(JsonElement? option = default, bool? strictMode = default) : base(default, strictMode)
        {
            _color = default;
            _stop = default;
            if (option != null)
            {
                __Initialize(this, option, strictMode);
            }
        }
    }
}
