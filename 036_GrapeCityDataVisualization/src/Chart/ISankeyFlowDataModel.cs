/*
 * The data point for one Sankey flow: its source and target values, its value, and a nullable
 * numeric weight.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISankeyFlowDataModel:IPointDataModel
    {
        DataValueType _source { get; }

        DataValueType _target { get; }

        DataValueType _value { get; }

        double? _weight { get; }
    }
}
