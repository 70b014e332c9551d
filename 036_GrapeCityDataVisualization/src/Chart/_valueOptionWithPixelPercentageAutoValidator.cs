/*
 * Validates a value option that may be a percentage, a pixel value or auto, with a separate rule
 * for each type. A failing value reports an out-of-range error and is replaced by the nearest
 * allowed option of the same type. An unknown type is reported and yields null.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _ValueOptionWithPixelPercentageAutoValidator : _BaseValidator<IValueOption>
    {
        public _ValueOptionWithPixelPercentageAutoValidator(bool strictMode = true) : base(strictMode)
        {
        }

        public override IValueOption validate(IValueOption value, string propName, object instance)
        {
            if (value == null)
                return value;

            // Percentages are clamped to the range 0 through 1, so 1.5 reports an error and
            // becomes 1; pixel values pass with no range check, even when negative.
            if (value.type == ValueOptionType.percentage)
            {
                if (value.value < 0D)
                {
                    this._processError(value.value, propName, instance, ErrorCode.OutOfRange);
                    return _ValueOptionExtension._percentageValueOption(0D);
                }
                else if (value.value > 1D)
                {
                    this._processError(value.value, propName, instance, ErrorCode.OutOfRange);
                    return _ValueOptionExtension._percentageValueOption(1D);
                }
                else
                    return value;
            }
            else if (value.type == ValueOptionType.pixel)
                return value;
            else if (value.type == ValueOptionType.auto)
            {
                // An auto option must carry the value 0; any other value reports an error and is
                // replaced by a new auto option with value 0, built with this validator's strict
                // mode.
                if (value.value == 0)
                    return value;

                this._processError(value.value, propName, instance, ErrorCode.OutOfRange);

                var option = new _ValueOption(strictMode: _strictMode)
                {
                    type = ValueOptionType.auto,
                    value = 0D
                };

                return option;
            }

            // Any other type reports the type itself as the error value.
            this._processError(value.type, propName, instance, ErrorCode.OutOfRange);
            return null;
        }
    }
}
