/*
 * Validates a value option as pixels or as a percentage within optional bounds set at
 * construction. Percentages are checked against the minimum first and then against the maximum. A
 * pixel value must not be negative. Any failure reports an out-of-range error and returns a
 * replacement option, or null for an unsupported type.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _ValueOptionWithPixelPercentageValidator : _BaseValidator<IValueOption>
    {
        /// <summary>
        /// A null bound turns off the percentage check on that side.
        /// </summary>
        readonly double? _minPercentage;
        readonly double? _maxPercentage;
        /// <summary>
        /// When set, the bound value itself is also rejected, so the range is open on that side.
        /// </summary>
        readonly bool _openMinPercentage;
        readonly bool _openMaxPercentage;

        public _ValueOptionWithPixelPercentageValidator(bool strictMode, double? minPercentage = null, double? maxPercentage = null, bool openMinPercentage = false, bool openMaxPercentage = false) : base(strictMode)
        {
            _minPercentage = minPercentage;
            _maxPercentage = maxPercentage;
            _openMinPercentage = openMinPercentage;
            _openMaxPercentage = openMaxPercentage;
        }

        public override IValueOption validate(IValueOption value, string propName, object instance)
        {
            if (value == null)
                return value;

            if (value.type == ValueOptionType.percentage)
            {
                // && binds tighter than ||, so this reads as a closed bound with the value below
                // it, or an open bound with the value at or below it. With closed bounds 0 and 1,
                // -0.2 reports an error and becomes a percentage of 0.
                if (_minPercentage != null && !_openMinPercentage && value.value < _minPercentage || _openMinPercentage && value.value <= _minPercentage)
                {
                    this._processError(value.value, propName, instance, ErrorCode.OutOfRange);
                    return _ValueOptionExtension._percentageValueOption(_minPercentage.Value);
                }

                // Reached only after the minimum check passes; it applies the same test on the
                // upper side, so 1.3 becomes 1.
                if (_maxPercentage != null && !_openMaxPercentage && value.value > _maxPercentage || _openMaxPercentage && value.value >= _maxPercentage)
                {
                    this._processError(value.value, propName, instance, ErrorCode.OutOfRange);
                    return _ValueOptionExtension._percentageValueOption(_maxPercentage.Value);
                }

                return value;
            }
            else if (value.type == ValueOptionType.pixel)
            {
                // Negative pixel values report an error and become 0 pixels.
                if (value.value >= 0)
                    return value;

                this._processError(value.value, propName, instance, ErrorCode.OutOfRange);
                return _ValueOptionExtension._pixelValueOption(0);
            }

            // Types other than percentage and pixel, such as auto, report the type and yield null.
            this._processError(value.type, propName, instance, ErrorCode.OutOfRange);
            return null;
        }
    }
}
