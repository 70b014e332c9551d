namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    public partial class _LogAxisScaleBuilder : IAxisScaleBuilder
    {
        public static readonly _LogAxisScaleBuilder defaultLogAxisScaleBuilder = new _LogAxisScaleBuilder();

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
