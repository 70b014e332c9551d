/*
 * An option with a single string offset that starts as null. When a JSON element is given, the
 * constructor lets the option deserializer assign the offset. The offset is stored as given, with
 * no validator, and its converter attribute passes false where the other string converters here
 * pass true.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _KrewRadarReferenceLineLabelOffsetOption : _Option, IKrewRadarReferenceLineLabelOffsetOption
    {
        private string __offset;
        [_JsonDeserializerConverter(typeof(_StringConverter), false)]
        public string offset
        {
            set
            {
                if (__offset != value) {
                    __offset = value;
                }
            }
            get { return __offset; }
        }
        public _KrewRadarReferenceLineLabelOffsetOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            __offset = null;
            if(option != null) {
                _OptionDeserializer.deserialize(this, option, strictMode);
            }
        }
    }
}
