namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    public partial class _OrdinalAxisScaleBuilder : IAxisScaleBuilder
    {
        public static readonly _OrdinalAxisScaleBuilder defaultOrdinalAxisScaleBuilder = new _OrdinalAxisScaleBuilder();

        /// <summary>
        /// Auto and niced give null, so only an explicit bound is kept fixed on the category axis.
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
