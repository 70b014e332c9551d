/*
 * Holds a legend item's text and its text style, filled from JSON by the constructor or set
 * directly.
 */
namespace GrapeCity.DataVisualization.Options
{
    using GrapeCity.DataVisualization.Chart;
    using System.Text.Json;

    public class _LegendItemOption : _Option, ILegendItemOption, IOption
    {
        private string _text = null;

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string text 
        { 
            get => _text; 
            set 
            { 
                // Null is ignored, so once text is set it can be changed but never cleared back to
                // null.
                if (value != null) 
                { 
                    _text = value; 
                } 
            } 
        }


        private ITextStyleOption _textStyle = new _TextStyleOption();

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextStyleOption")]
        public ITextStyleOption textStyle 
        { 
            get => _textStyle; 
            set 
            { 
                // This compares references, since the property is typed as an interface.
                if (_textStyle != value) 
                { 
                    if (value == null) 
                    { 
                        // A null assignment is swapped for a fresh default style, so together with
                        // the non-null initializer the getter never returns null.
                        value = new _TextStyleOption();
                    } 
                    _textStyle = value; 
                } 
            } 
        }


        public _LegendItemOption(JsonElement? option = default, bool? strictMode = default)
            : base(default(JsonElement?), strictMode)
        {
            if (option != null)
            {
                _JsonHelper.parse(this, option.Value, strictMode);
            }
        }
    }
}
