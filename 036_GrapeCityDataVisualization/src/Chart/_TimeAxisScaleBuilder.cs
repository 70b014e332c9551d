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
        /// Any type other than auto yields the value, niced included; only a missing option or auto
        /// gives null.
        /// </summary>
        private double? getMinValue(IAxisOption option)
        {
            if ((option.min != null) && ((option.min.type != AxisScaleType.auto) || (option.min.type == AxisScaleType.niced)))
            {
                return new double?(option.min.value);
            }
            return null;
        }

        /// <summary>
        /// Same rule as the minimum: everything but auto, niced included, yields the value.
        /// </summary>
        private double? getMaxValue(IAxisOption option)
        {
            if ((option.max != null) && ((option.max.type != AxisScaleType.auto) || (option.max.type == AxisScaleType.niced)))
            {
                return new double?(option.max.value);
            }
            return null;
        }
    }
}
