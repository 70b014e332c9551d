/*
 * Checks a value option that must be in pixels. Null passes through, and a pixel value of zero or
 * more is returned unchanged. A negative pixel value reports an out-of-range error and is replaced
 * by a 0 pixel option.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart
{
    public class _ValueOptionWithPixelValidator : _BaseValidator<IValueOption>
    {
        public _ValueOptionWithPixelValidator(bool strictMode = true) : base(strictMode)
        {
        }

        public override IValueOption validate(IValueOption value, string propName, object instance)
        {
            if (value == null)
                return value;

            if (value.type == ValueOptionType.pixel)
            {
                if (value.value >= 0)
                    return value;

                this._processError(value.value, propName, instance, ErrorCode.OutOfRange);
                return _ValueOptionExtension._pixelValueOption(0);
            }

            // Any non-pixel type yields null without reporting an error.
            return null;
        }
    }
}
