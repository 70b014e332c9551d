/*
 * Validates a list of value options in place. It first caps the list length, then runs each item
 * through a per-item pixel/percentage validator built with the same strict mode and percentage
 * bounds. Each item is replaced by that validator's result, and the same list is returned.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _ValueOptionWithPixelPercentageArrayValidator : _BaseValidator<List<IValueOption>>
    {
        readonly _ValueOptionWithPixelPercentageValidator _valueOptionWithPixelPercentageValidator;
        readonly int? _maxValueCount;
        public _ValueOptionWithPixelPercentageArrayValidator(bool strictMode, double? minPercentage = null, double? maxPercentage = null, int? maxValueCount = null) : base(strictMode)
        {
            _valueOptionWithPixelPercentageValidator = new _ValueOptionWithPixelPercentageValidator(strictMode, minPercentage: minPercentage, maxPercentage: maxPercentage);
            _maxValueCount = maxValueCount;
        }

        public override List<IValueOption> validate(List<IValueOption> values, string propName, object instance)
        {
            // A null list is returned as is, without error.
            if(values == null)
                return values;

            if (_maxValueCount != null)
                if (values.Count > _maxValueCount)
                {
                    // When there are too many items, one error is reported with all the items'
                    // values (null for null items). The list is then cut to the first
                    // maxValueCount items, so 5 items with a cap of 3 keep items 0 to 2.
                    this._processError(values.map(a => a != null ? (double?)a.value : null), propName, instance, ErrorCode.OutOfRange);
                    values.splice(_maxValueCount.Value); //remove overflow values (item number doesn't exceed MaxValueCount).
                }

            for (var idx = 0; idx < values.Count; idx++)
                values.set(idx, _valueOptionWithPixelPercentageValidator.validate(values.get(idx), propName, instance));


            return values;
        }
    }
}
