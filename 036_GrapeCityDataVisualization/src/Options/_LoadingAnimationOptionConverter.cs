/*
 * Reads the loading animation setting from a boolean or an object. True gives a fixed default
 * animation, while false and JSON null turn animation off by returning null. An object is filled
 * into a new _AnimationOption.
 */
using System;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Options
{
    public class _LoadingAnimationOptionConverter : _JsonDeserializerConverter<IAnimationOption>
    {
        public _LoadingAnimationOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override global::GrapeCity.DataVisualization.Options.IAnimationOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json.IsNullJsonElement())
            {
                return null;
            }
            if (json._isBoolean())
            {
                if (json._getBoolean())
                {
                    // Default animation for true: played once, with a duration of 500 and linear
                    // easing, starting after a delay of 500.
                    return new _AnimationOption(null, settings.strictMode)
                    {
                        mode = AnimationMode.once,
                        duration = 500.0,
                        easing = AnimationEasing.linear,
                        startDelay = 500.0
                    };
                }
                else
                {
                    return null;
                }
            }
            if (json._isObject())
            {
                return _OptionPopulator._populate(new _AnimationOption(null, settings.strictMode), json, settings);
            }
            // Any other kind of value returns null here without calling _processError.
            return null;
        }
    }

}
