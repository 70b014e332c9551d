/*
 * Describes a date field that bins another date field's values, keeping both the bin option and
 * the source field it was built from. toSteps turns a minimum and maximum into ascending bin
 * boundaries, taken either from the step values listed in the option or from automatically
 * generated ticks.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BinDateDataField : _BaseDataField, IBinDataField
    {
        private readonly IDateDataField _field;
        private readonly IBinTransformOption _binOption;

        public IBinTransformOption _option()
        {
            return this._binOption;
        }

        public IDataField originalField()
        {
            return this._field;
        }

        /// <summary>
        /// The new field takes the option's outputAs as its name and shares the source field's data
        /// source.
        /// </summary>
        public _BinDateDataField(IBinTransformOption option, IDateDataField field)
            : base(option.outputAs, DataType._Date, field._dataSource)
        {
            if (field == null)
            {
                throw new OptionError(ErrorCode._DataSource_Bin_Option_Field_Cannot_Be_Null);
            }
            this._binOption = option;
            this._field = field;
        }

        /// <summary>
        /// Without a bin option the result is an empty list. A non-empty steps array gives user
        /// boundaries, and anything else, including an empty array, falls back to automatic steps.
        /// </summary>
        public List<double> toSteps(double minimum, double maximum)
        {
            var steps = this._option().bin;
            if (steps != null)
            {
                var stepSizesOrArray = steps.steps;
                if (stepSizesOrArray != null)
                {
                    if (Array.isArray(stepSizesOrArray) && stepSizesOrArray.Count > 0)
                    {
                        return toUserSteps(minimum, maximum, stepSizesOrArray);
                    }
                }
                return toAutoSteps(minimum, maximum);
            }
            return new List<double>();
        }

        /// <summary>
        /// Boundaries start at minimum, then take each sorted step that exceeds the last boundary,
        /// and end with maximum only if the last boundary is below it. With minimum 0, maximum 10
        /// and steps 5, 3, 12, the sorted steps 3, 5, 12 give 0, 3, 5, 12, and 10 is not appended
        /// because 12 already passes it. Steps at or below minimum are dropped, and repeated steps
        /// collapse into one.
        /// </summary>
        private List<double> toUserSteps(double minimum, double maximum, List<double> stepValues)
        {
            double current;
            var result = new List<double>();
            var userSteps = new List<double>().concat(stepValues);
            // Ascending numeric order, so the single pass below can compare each step only with
            // the last accepted boundary.
            userSteps.sort((a1, a2) =>
            {
                if (a1 > a2)
                {
                    return 1;
                }
                else if (a1 < a2)
                {
                    return -1;
                }
                return 0;
            });
            current = minimum;
            result.push(current);
            foreach (var userStep in userSteps)
            {
                if (userStep > current)
                {
                    result.push(userStep);
                    current = userStep;
                }
            }
            if (current < maximum)
            {
                result.push(maximum);
            }
            return result;
        }

        /// <summary>
        /// Delegates to _NumberTicksGenerator over the same range, with a target tick count of four
        /// unless another is passed.
        /// </summary>
        private List<double> toAutoSteps(double minimum, double maximum, double _targetCount = 4)
        {
            var generator = new _NumberTicksGenerator(minimum, maximum, _targetCount);
            return generator._ticks();
        }

        public override bool equalsWith(IDataField field)
        {
            // Fields that already differ at the base level never compare equal.
            if (!base.equalsWith(field))
            {
                return false;
            }
            if (field is _BinNumberDataField)
            {
                var binNumberField = field as _BinNumberDataField;
                return this.originalField().equalsWith(binNumberField.originalField());
            }
            return false;
        }
    }
}
