/*
 * Gives a logarithmic axis scale optional fixed bounds. The policy merges them with the data
 * range, and each end skips the base's nice rounding when a bound was supplied for it.
 */
namespace GrapeCity.DataVisualization.Chart
{

    public class _CustomLogAxisScale : _LogAxisScale
    {
        private readonly double? _minValue;
        private readonly double? _maxValue;

        public _CustomLogAxisScale(double logBase, double? minValue, double? maxValue, ILogAxisScalePolicy policy, ITickValueModelBuilder majorTickValueModelBuilder) : base(logBase, policy, majorTickValueModelBuilder)
        {
            this._minValue = minValue;
            this._maxValue = maxValue;
        }

        protected override double _createNiceMinValue(double minValue)
        {
            // With no fixed minimum the base rounds the value, while a given minimum keeps it
            // exact; _createNiceMaxValue does the same for the upper end.
            if (!this._minValue.HasValue)
            {
                return base._createNiceMinValue(minValue);
            }
            return minValue;
        }

        protected override double _createNiceMaxValue(double maxValue)
        {
            if (!this._maxValue.HasValue)
            {
                return base._createNiceMaxValue(maxValue);
            }
            return maxValue;
        }

        protected override void _calculateMinMax()
        {
            // Both domain bounds must be non-null, since .Value on an empty nullable throws.
            IDataDomain domain = this._policy.calculateCustomMinMax(new double?(this.___min), new double?(this.___max), this._minValue, this._maxValue);
            this.___min = domain._min.Value;
            this.___max = domain._max.Value;
        }
    }
}
