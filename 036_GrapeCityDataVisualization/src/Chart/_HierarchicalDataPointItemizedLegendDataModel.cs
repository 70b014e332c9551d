/*
 * Hierarchical itemized legend model that forwards its definition and option to the base, passing
 * null as the third argument.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart {
public class _HierarchicalDataPointItemizedLegendDataModel
 : _DataPointItemizedLegendDataModel {
  public _HierarchicalDataPointItemizedLegendDataModel(ILegendDefinition encodingDefinition, ILegendOption legendOption)
 : base(encodingDefinition,legendOption,null) {
}
}
}
