using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LinearAxisScaleBuilder : IAxisScaleBuilder
    {
        private double? _getAxisMin(IAxisOption axis)
        {
            double? result = null;
            if (axis.min != null)
                if (axis.min.type == ScalePropertyType.Auto || axis.min.type == ScalePropertyType.UseValue)
                    result = axis.min.value;
            return result;
        }

        private double? _getAxisMax(IAxisOption axis)
        {
            double? result = null;
            if (axis.max != null)
                if (axis.max.type == ScalePropertyType.Auto || axis.max.type == ScalePropertyType.UseValue)
                    result = axis.max.value;
            return result;
        }

        public static readonly _LinearAxisScaleBuilder defaultLinearAxisScaleBuilder = new _LinearAxisScaleBuilder();
    }
}
