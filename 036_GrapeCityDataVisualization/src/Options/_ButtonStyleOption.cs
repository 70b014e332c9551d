/*
 * Adds a background color to the shared style options; the color is read from JSON with
 * _ColorOptionConverter and starts as null.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _ButtonStyleOption : _StyleOption, IButtonStyleOption, IStyleOption, IOption
    {
        private IColorOption _backgroundColor;
        [_JsonDeserializerConverter(typeof(_ColorOptionConverter), true)]
        public IColorOption backgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                if (_backgroundColor != @value)
                {
                    _backgroundColor = @value;
                }
            }
        }
        public _ButtonStyleOption(JsonElement? option = default, bool? strictMode = default) : base(default, strictMode)
        {
            // Null means no background color was given; it stays null when no JSON is passed or
            // the converter returns default.
            _backgroundColor = default;
            if (option != null)
            {
                __Initialize(this, option, strictMode);
            }
        }
    }
}
