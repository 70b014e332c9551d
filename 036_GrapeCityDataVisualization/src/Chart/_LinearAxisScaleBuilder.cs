/*
 * Builds linear axis scales; the two helpers read an axis option's optional min and max, returning
 * null when that bound is unset, and a shared default instance is exposed.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _LinearAxisScaleBuilder : IAxisScaleBuilder
    {
        private double? _getAxisMin(IAxisOption axis)
        {
            double? result = null;
            if (axis.min != null)
                result = axis.min.value;
            return result;
        }

        private double? _getAxisMax(IAxisOption axis)
        {
            double? result = null;
            if (axis.max != null)
                result = axis.max.value;
            return result;
        }

        public static readonly _LinearAxisScaleBuilder defaultLinearAxisScaleBuilder = new _LinearAxisScaleBuilder();
    }
}
