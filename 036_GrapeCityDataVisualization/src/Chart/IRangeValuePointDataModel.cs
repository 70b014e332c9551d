/*
 * A cartesian point data model with lower and upper values. It exposes each as a raw DataValueType
 * and as a nullable double, and updates the upper and lower dimension values through separate
 * methods.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRangeValuePointDataModel : ICartesianPointDataModel
    {
        DataValueType lower { get; }

        DataValueType upper { get; }

        double? _getLower();

        double? _getUpper();

        void _updateUpperDimensionValue(double? value);

        void _updateLowerDimensionValue(double? value);
    }
}
