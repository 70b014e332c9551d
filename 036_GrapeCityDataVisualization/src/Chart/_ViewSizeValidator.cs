/*
 * Accepts a view size only when it is above 0 and at most 1; a null value returns null without
 * error.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart
{
    public class _ViewSizeValidator : _BaseValidator<double?>
    {
        public _ViewSizeValidator(bool strictMode) : base(strictMode)
        {

        }

        public override double? validate(double? value, string propName, object instance)
        {
            if (value == null)
                return null;

            if (!Functions.isNaN(value))
            {
                var min = 0d;
                if (value > min)
                {
                    var max = 1d;
                    if (value <= max)
                        return value;
                }
            }

            // NaN, values of 0 or less, and values above 1 all end here: 0 or 1.5 reports an
            // out-of-range error and returns null, while 1 passes.
            this._processError(value, propName, instance, ErrorCode.OutOfRange);
            return null;
        }
    }
}
