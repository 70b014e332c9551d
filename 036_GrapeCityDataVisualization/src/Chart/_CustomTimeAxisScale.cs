/*
 * Gives a time axis scale optional fixed bounds. The policy merges them with the data range, and
 * each bound is then converted by _getValueByDateMode for the actual date mode.
 */
namespace GrapeCity.DataVisualization.Chart
{

    public class _CustomTimeAxisScale : _TimeAxisScale
    {
        private readonly double? _minValue;
        private readonly double? _maxValue;

        public _CustomTimeAxisScale(double? minValue, double? maxValue, ITimeAxisScalePolicy policy, ITickValueModelBuilder majorTickValueModelBuilder) : base(policy, majorTickValueModelBuilder)
        {
            this._minValue = minValue;
            this._maxValue = maxValue;
        }

        protected override void _calculateMinMax()
        {
            IDataDomain domain = this._policy.calculateCustomMinMax(new double?(this.___min), new double?(this.___max), this._minValue, this._maxValue);
            // Both domain bounds must be non-null, since .Value on an empty nullable throws.
            this.___min = this._getValueByDateMode(domain._min.Value, this._getActualDateMode());
            this.___max = this._getValueByDateMode(domain._max.Value, this._getActualDateMode());
        }
    }
}
