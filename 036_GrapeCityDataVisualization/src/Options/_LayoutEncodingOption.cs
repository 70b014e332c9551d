/*
 * An encoding option that adds a string type, null by default. The base constructor is called
 * without the JSON element, and deserialization runs only after __type is reset, so values read
 * from the JSON are not overwritten by the default.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _LayoutEncodingOption : _EncodingOption, ILayoutEncodingOption
    {
        private string __type;
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string type
        {
            set
            {
                if (__type == null || __type != value) {
                    __type = value;
                }
            }
            get { return __type; }
        }
        public _LayoutEncodingOption(JsonElement? option = null, bool? strictMode = default) : base(null, strictMode)
        {
            __type = null;
            if(option != null) {
                _OptionDeserializer.deserialize(this, option, strictMode);
            }
        }
    }
}
