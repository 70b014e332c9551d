/*
 * Represents a numeric field whose values are grouped into bins, wrapping the source number field
 * and the bin transform option. It presents itself as a number field named by the option's
 * outputAs, on the source field's data source. toSteps turns a value range into ordered bin
 * boundaries, taken either from explicit steps in the option or from a tick generator. Equality
 * depends on the wrapped source field.
 */
namespace GrapeCity.DataVisualization.Chart
{

    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.Chart;
    using GrapeCity.DataVisualization.TypeScript;
    public class _BinNumberDataField : _BaseDataField, IBinDataField
    {
        private readonly INumberDataField _field;
        private readonly IBinTransformOption _transformOption;
        public IBinTransformOption _option()
        {
            return this._transformOption;
        }//IBinDataField
        public IDataField originalField()
        {
            return this._field;
        }//IBinDataField
        public _BinNumberDataField(IBinTransformOption option, INumberDataField field) : base(
            option.outputAs,
            DataType.NUMBER,
            field._dataSource
        )
        {
            // A null source field is rejected with an invalidArgument OptionError.
            if (!(field != null))
            {
                throw new OptionError(ErrorCode.invalidArgument);
            }
            this._transformOption = option;
            this._field = field;
        }
        /// <summary>
        /// Without a bin setting there are no boundaries, so an empty list results. A non-empty
        /// steps list takes precedence; otherwise the tick generator is called with a bin count of
        /// 39.
        /// </summary>
        public List<double> toSteps(double minimum, double maximum)
        {
            IBinOption bin = this._option().bin;
            if (bin != null)
            {
                List<double> steps = bin.steps;
                if (steps != null)
                {
                    if (Array.isArray(steps) && steps.Count > 0)
                    {
                        return this._stepsFromSteps(minimum, maximum, steps);
                    }
                }
                return this._stepsFromMaxBins(minimum, maximum, 39);
            }
            else
            {
                return new List<double> { };
            }
        }
        private List<double> _stepsFromSteps(double minimum, double maximum, List<double> steps)
        {
            List<double> result = new List<double>();
            // Sorting a copy leaves the option's own steps list in its original order.
            List<double> sorted = ArrayExtension.concat(new List<double>(), steps);
            sorted.sort((double x, double y) =>
            {
                if (x > y)
                {
                    return 1;
                }
                else if (x < y)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            });
            // Boundaries start at minimum. Sorted steps that are not greater than the last kept
            // boundary are dropped, which removes duplicates and values at or below minimum.
            // Maximum closes the list only if the last kept step is below it. Example: min 0, max
            // 10 and steps [5, 2, 15, 2] sort to [2, 2, 5, 15] and yield [0, 2, 5, 15], with 10
            // not appended.
            double previous = minimum;
            result.push(previous);
            foreach (double step in sorted)
            {
                if (step > previous)
                {
                    result.push(step);
                    previous = step;
                }
            }
            if (previous < maximum)
            {
                result.push(maximum);
            }
            return result;
        }
        private List<double> _stepsFromMaxBins(double minimum, double maximum, double maxBins = 4)
        {
            _NumberTicksGenerator generator = new _NumberTicksGenerator(minimum, maximum, maxBins);
            return generator._ticks();
        }
        /// <summary>
        /// Two bin fields are equal only when the base comparison passes, the other field is also a
        /// _BinNumberDataField, and both wrap equal source fields.
        /// </summary>
        public override bool equalsWith(IDataField field)
        {
            if (!base.equalsWith(field))
            {
                return false;
            }
            if (field is _BinNumberDataField)
            {
                return this.originalField().equalsWith((field as _BinNumberDataField).originalField());
            }
            return false;
        }
    }
}
