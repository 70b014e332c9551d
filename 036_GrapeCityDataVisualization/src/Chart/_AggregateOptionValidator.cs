/*
 * Checks that an aggregate list is present: a non-null list passes through untouched, while null
 * raises the aggregateRequired error through _processError and is still returned as null.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AggregateOptionValidator : _BaseValidator<List<IAggregateOption>>
    {
        public _AggregateOptionValidator(bool strictMode) : base(strictMode)
        {
        }

        public override List<IAggregateOption> validate(List<IAggregateOption> value, string propName, object instance)
        {
            if (value != null)
            {
                return value;
            }

            _processError(value, propName, instance, ErrorCode.aggregateRequired);

            return value;
        }
    }
}
