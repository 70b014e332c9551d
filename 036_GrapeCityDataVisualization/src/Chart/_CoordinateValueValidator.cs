/*
 * Accepts a coordinate value string only if the default coordinate expression builder can build
 * it. Null passes through as null, and a failed build reports ErrorCode.X001 through _processError
 * and yields null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System;

    public class _CoordinateValueValidator : _BaseValidator<string>
    {
        public _CoordinateValueValidator(bool strictMode = true) : base(strictMode)
        {
        }

        public override string validate(string value, string propName, object instance)
        {
            if (value == null)
            {
                return null;
            }
            if (_CoordinateValueExpressionBuilder._defaultBuilder._build(value) == null)
            {
                this._processError<string>(value, propName, instance, ErrorCode.X001, Array.Empty<object>());
                return null;
            }
            return value;
        }
    }
}
