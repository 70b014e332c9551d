namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    public partial class _LogAxisScaleBuilder : IAxisScaleBuilder
    {
        public static readonly _LogAxisScaleBuilder defaultLogAxisScaleBuilder = new _LogAxisScaleBuilder();

        /// <summary>
        /// Only explicit bound types count; auto and niced give null, leaving that side to be
        /// rounded.
        /// </summary>
        private double? getMinValue(IAxisOption option)
        {
            if (((option.min != null) && (option.min.type != AxisScaleType.auto)) && (option.min.type != AxisScaleType.niced))
            {
                return new double?(option.min.value);
            }
            return null;
        }

        /// <summary>
        /// Same rule as the minimum: auto and niced give null.
        /// </summary>
        private double? getMaxValue(IAxisOption option)
        {
            if (((option.max != null) && (option.max.type != AxisScaleType.auto)) && (option.max.type != AxisScaleType.niced))
            {
                return new double?(option.max.value);
            }
            return null;
        }
    }
}
