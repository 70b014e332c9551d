/*
 * Models a bar-and-line overlay whose type is fixed to "barline" and whose style falls back to a
 * new _StyleOption when set to null. The constructor sets __type after the base constructor has
 * run, clears the style, and passes any JSON element with this instance to fromJson.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _BarLineOverlayOption : _OverlayOption, IBarLineOverlayOption
    {
        private IStyleOption __style;

        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), true)]
        public override string type
        {
            get
            {
                return __type;
            }
            // Assignments are discarded, so type always reads back the __type the constructor set.
            set
            {
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption style
        {
            get
            {
                return __style;
            }
            set
            {
                if (__style != value)
                {
                    // The null check sits inside the change test, so while __style is still null,
                    // as right after construction, assigning null leaves it null instead of
                    // creating a default.
                    if (value == null)
                    {
                        value = new _StyleOption();
                    }
                    __style = value;
                }
            }
        }

        public _BarLineOverlayOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            __type = "barline";
            __style = null;
            if (option != null)
            {
                fromJson(this, option, strictMode);
            }
        }
    }
}
