/*
 * Encodings analyser for the plain map plot. It keeps the base analyser's field handling but
 * returns null for the value, shape and size definitions, so none of these is built from the
 * encoding options.
 */
using System.Collections.Generic;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization.Map.models
{
    #region _MapEncodingsAnalyser
    internal class _MapEncodingsAnalyser
        : _BaseMapEncodingsAnalyser
    {
        public _MapEncodingsAnalyser(Dictionary<string, _FieldInfo> fields)
            : base(fields)
        {

        }
        protected override IValueDefinition _createValueDefinition(IValueAggregateEncodingOption option)
        {
            return null;
        }
        protected override _LegendDefinition _createShapeDefinition(IShapeEncodingOption option)
        {
            return null;
        }
        protected override _LegendDefinition _createSizeDefinition(ISizeEncodingOption option)
        {
            return null;
        }
    }
    #endregion
}
