namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    public class _TimeAxisScaleBuilder : IAxisScaleBuilder
    {
        public static readonly _TimeAxisScaleBuilder defaultTimeAxisScaleBuilder = new _TimeAxisScaleBuilder();

        public IAxisScale build(IAxisOption option, ITickValueModelBuilder majorTickValueModelBuilder, IAxisScalePolicy axisScalePolicy = null, AxisScaleChangeCallback dataTicksChangeCallBack = null)
        {
            double? minValue = this.getMinValue(option);
            double? maxValue = this.getMaxValue(option);
            ITimeAxisScalePolicy policy = axisScalePolicy as ITimeAxisScalePolicy;
            // With neither bound given, the plain time scale is used; one bound is enough to pick
            // the custom scale.
            if (!(minValue.HasValue || maxValue.HasValue))
            {
                return new _TimeAxisScale(policy, majorTickValueModelBuilder);
            }
            return new _CustomTimeAxisScale(minValue, maxValue, policy, majorTickValueModelBuilder);
        }

        /// <summary>
        /// A bound the option gives is kept fixed; a missing one gives null.
        /// </summary>
        private double? getMinValue(IAxisOption option)
        {
            if (option.min != null)
            {
                return new double?(option.min.value);
            }
            return null;
        }

        /// <summary>
        /// A bound the option gives is kept fixed; a missing one gives null.
        /// </summary>
        private double? getMaxValue(IAxisOption option)
        {
            if (option.max != null)
            {
                return new double?(option.max.value);
            }
            return null;
        }
    }
}
