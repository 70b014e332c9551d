/*
 * Accepts a color option only when it is a CSS color or a linear gradient; any other kind is
 * reported as errInvalidValue and replaced by null, while a null input returns null without an
 * error.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{    
    public class _PiecewiseColorValidator : _BaseValidator<IColorOption>
    {
        public _PiecewiseColorValidator(bool strictMode = true) : base(strictMode) { }

        public override IColorOption? validate(IColorOption value, string propName, object instance)
        {
            if (value == null) return null;
            if (!(value is ICssColorOption) && !(value is ILinearGradientOption))
            {
                _processError(value.GetType().BaseType.FullName, propName, instance, ErrorCode.errInvalidValue);
                return null;
            }
            return value;
        }
    }
}
