/*
 * Normalizes a text angle in degrees into the range above -90 up to 90. _fixAngle first folds the
 * value into -180 to 180 in steps of 360, then a half turn is added or removed. So 200 becomes
 * -160 and then 20, and -90 becomes 90. Null returns null, and NaN is reported as IsNotNumber and
 * returns null.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotConfigTextAngleValidator : _BaseValidator<double?>
    {
        public _PlotConfigTextAngleValidator(bool strictMode = true)
            : base(strictMode)
        {
        }

        public override double? validate(double? value, string propName, object instance)
        {
            if (value == null)
            {
                return null;
            }

            if (!Functions.isNaN(value))
            {
                double result = this._fixAngle(value.Value);

                if (result <= -90)
                {
                    result += 180;
                }

                if (result > 90)
                {
                    result -= 180;
                }

                return result;
            }

            this._processError(value, propName, instance, ErrorCode.IsNotNumber, value);
            return null;
        }

        /// <summary>
        /// Values already within -180 to 180 are returned unchanged; 540 becomes 180 after one
        /// step.
        /// </summary>
        private double _fixAngle(double a)
        {
            while (a < -180 || a > 180)
            {
                if (a < -180)
                {
                    a += 360;
                }

                if (a > 180)
                {
                    a -= 360;
                }
            }

            return a;
        }
    }
}
