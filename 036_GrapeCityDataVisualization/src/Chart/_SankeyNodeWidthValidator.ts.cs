/*
 * Checks a Sankey node width: any number that is not NaN is accepted, with negatives made positive
 * (-12 becomes 12).
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyNodeWidthValidator : _BaseValidator<double>
    {
        public _SankeyNodeWidthValidator(bool strictMode) : base(strictMode)
        {
        }

        public override double validate(double value, string propName, object instance)
        {
            double result = default;
            if (Functions.isNaN(value) == false)
            {
                result = value;
                if (result < 0)
                {
                    result = Math.abs(result);
                }
                return result;
            }
            // NaN is reported as invalidOption, and if _processError returns, the fixed value 35
            // is used.
            this._processError(value, propName, instance, ErrorCode.invalidOption, value);
            return 35;
        }
    }
}
