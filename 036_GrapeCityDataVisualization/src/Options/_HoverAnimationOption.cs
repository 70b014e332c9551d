/*
 * Hover animation settings that add a scale value to the base animation options and hold
 * startDelay at zero. The scale setter validates its input and falls back to a number value of 30
 * when the validator yields null. The constructor uses the same default.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _HoverAnimationOption : _AnimationOption, IHoverAnimationOption
    {
        private IValueOption __scale;
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0d, null, true, false)]
		[Validator(typeof(_AnimationScaleValidator), false)]
        public IValueOption scale
        {
            set
            {
                value = new _AnimationScaleValidator(false).validate(value, "scale", this);
                // The check for a null stored field lets an assignment run whenever nothing is
                // stored yet.
                if (__scale == null || __scale != value) {
                    __scale = value ?? new _ValueOption() { type = ValueOptionType.Number, value = 30 };
                }
            }
            get { return __scale; }
        }
        public override double startDelay
        {
            set
            {
                // Any assigned delay is ignored, and the base field is always set to 0.
                __startDelay = 0;
            }
            get { return __startDelay; }
        }
        public _HoverAnimationOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            __scale = new _ValueOption() { type = ValueOptionType.Number, value = 30 };
            if(option != null) {
                _OptionDeserializer.deserialize(this, option, strictMode);
            }
        }
    }
}
