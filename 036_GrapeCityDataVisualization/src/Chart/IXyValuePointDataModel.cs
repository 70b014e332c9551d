/*
 * Cartesian point data holding a data value, a nullable double from _getValue, and a way to update
 * the dimension value.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IXyValuePointDataModel : ICartesianPointDataModel
    {
        DataValueType value { get; }

        double? _getValue();

        void _updateDimensionValue(double? value);
    }
}
