/*
 * Holds a gradient position as an enum keyword plus a numeric offset, with defaults of Center and
 * 0. The constructor sets those defaults first and only then hands any supplied JSON element to
 * the shared option deserializer, so fields missing from the JSON keep their defaults.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _GradientPositionOption : _Option, IGradientPositionOption
    {
        private GradientPositionKeyword __keyword;
        private double __offset;
        /// <summary>
        /// The converter attribute names Center as its fallback keyword, which matches the
        /// constructor default.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(GradientPositionKeyword), GradientPositionKeyword.Center)]
        public GradientPositionKeyword keyword
        {
            set
            {
                if (__keyword != value) {
                    __keyword = value;
                }
            }
            get { return __keyword; }
        }
        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 0d)]
        public double offset
        {
            set
            {
                if (__offset != value) {
                    __offset = value;
                }
            }
            get { return __offset; }
        }
        public _GradientPositionOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            __keyword = GradientPositionKeyword.Center;
            __offset = 0;
            if(option != null) {
                _OptionDeserializer.deserialize(this, option, strictMode);
            }
        }
    }
}
