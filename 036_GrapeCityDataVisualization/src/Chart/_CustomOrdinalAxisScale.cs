/*
 * Gives an ordinal axis scale optional fixed bounds, which the policy merges with the data range,
 * and then places ticks between the resulting bounds.
 */
namespace GrapeCity.DataVisualization.Chart
{

    public class _CustomOrdinalAxisScale : _OrdinalAxisScale
    {
        private readonly double? _minValue;
        private readonly double? _maxValue;

        public _CustomOrdinalAxisScale(double? minValue, double? maxValue, IOrdinalAxisScalePolicy policy, ITickValueModelBuilder majorTickValueModelBuilder, AxisScaleChangeCallback dataTicksChangeCallBack) : base(policy, majorTickValueModelBuilder, dataTicksChangeCallBack)
        {
            this._minValue = minValue;
            this._maxValue = maxValue;
        }

        protected override void _calculateMinMax()
        {
            IDataDomain domain = this._policy.calculateCustomMinMax(new double?(this.___min), new double?(this.___max), this._minValue, this._maxValue);
            // Both bounds are read from the domain that was already computed, so the order of
            // these two assignments does not matter.
            this.___max = domain._max.Value;
            this.___min = domain._min.Value;
        }

        protected override void _calculateTicks()
        {
            double num = this.___min;
            double num2 = this.___max;
            // Ticks follow the data when dataTicksEnabled is set and are generated from the bounds
            // otherwise; either way they use ___min and ___max as last stored.
            if (base.dataTicksEnabled)
            {
                this._generateDataTicks(new double?(num), new double?(num2));
            }
            else
            {
                this._generateTicks(new double?(num), new double?(num2));
            }
        }
    }
}
