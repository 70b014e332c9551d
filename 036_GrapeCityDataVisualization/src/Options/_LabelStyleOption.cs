/*
 * Extends text styling with an optional padding value, which starts as null and is stored as given
 * without validation. The base text-style constructor runs first with no JSON. This constructor
 * then hands the element to the deserializer once, after padding has its default.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _LabelStyleOption : _TextStyleOption, ILabelStyleOption
    {
        private IPaddingOption __padding;
        [_JsonDeserializerConverter(typeof(_PaddingOptionConverter), false)]
        public IPaddingOption padding
        {
            set
            {
                if (__padding != value) {
                    __padding = value;
                }
            }
            get { return __padding; }
        }
        public _LabelStyleOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            __padding = null;
            if(option != null) {
                _OptionDeserializer.deserialize(this, option, strictMode);
            }
        }
    }
}
