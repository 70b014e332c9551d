/*
 * Holds one Sankey flow record: the source, target and value data plus an optional weight, fixed
 * at construction and read-only afterwards.
 */
using System;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyFlowDataModel : _PointDataModel, ISankeyFlowDataModel
    {
        public _SankeyFlowDataModel(IDataSlices dataSlices, DataValueType source, DataValueType target, DataValueType value, double? weight, _Map<String, DataValueType> aggregateValues):base(dataSlices, aggregateValues)
        {
            _source = source;
            _target = target;
            _value = value;
            // The weight may be null, and the constructor stores it as given, with no check on any
            // of the four values.
            _weight = weight;
        }

        public DataValueType _source { get; private set; }

        public DataValueType _target { get; private set; }

        public DataValueType _value { get; private set; }

        public double? _weight { get; private set; }
    }
}
