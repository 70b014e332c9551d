/*
 * Validates value options in two ways. One accepts pixel values as they are, accepts percentages
 * only when they are not negative, and reports any other type as an error. The other checks an
 * axis maximum against its minimum, reading the opposite bound from the axis option that owns the
 * value.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AnimationScaleValidator : _BaseValidator<IValueOption>
    {
        public _AnimationScaleValidator(bool strictMode = true) : base(strictMode)
        {
        }

        public override IValueOption validate(IValueOption value, string propName, object instance)
        {
            if (value == null)
            {
                return null;
            }

            if (value.type == ValueOptionType.Pixel)
            {
                return value;
            }
            else if (value.type == ValueOptionType.Percentage)
            {
                if (value.value >= 0)
                {
                    return value;
                }
                else
                {
                    // A negative percentage is reported and then replaced by a percentage of 1
                    // rather than dropped.
                    _processError(value.value, propName, instance, ErrorCode.inAcceptRangeFix);

                    return _ValueOptionExtension._percentageValueOption(1);
                }
            }
            else
            {
                // Any type other than pixel or percentage is reported and discarded.
                _processError(value, propName, instance, ErrorCode.inAcceptRangeFix);
                return null;
            }
        }
    }

    public class _AxisOptionMaxMinValueValidator : _BaseValidator<IValueOption>
    {
        /// <summary>
        /// Selects which bound the validated value is: true for the maximum, false for the minimum.
        /// </summary>
        bool _isMaxValue;

        public _AxisOptionMaxMinValueValidator(bool strictMode, bool isMaxValue = true) : base(strictMode)
        {
            this._isMaxValue = isMaxValue;
        }

        public override IValueOption validate(IValueOption value, string propName, object instance)
        {
            // The instance must be an IAxisOption, since the other bound is read from it.
            var opt = (IAxisOption)instance;
            var maxOption = this._isMaxValue ? value : opt.max;
            var minOption = this._isMaxValue ? opt.min : value;

            if (maxOption != null && minOption != null)
            {
                // Equal bounds pass; a max of 5 against a min of 10 is reported with both values
                // and replaced by null.
                if (maxOption.value < minOption.value)
                {
                    _processError(maxOption.value, propName, instance, ErrorCode.maxValueSmallerThanMinValueiBind, minOption.value);
                    return null;
                }
            }
            
            return value;
        }
    }
}
