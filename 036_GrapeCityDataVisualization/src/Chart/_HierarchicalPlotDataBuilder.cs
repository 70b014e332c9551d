/*
 * Builds plot data for hierarchical plots by creating a _HierarchicalPlotDataModel from the
 * definition and data source and calling _initialize on it before returning it.
 */
namespace GrapeCity.DataVisualization.Chart {
public class _HierarchicalPlotDataBuilder
 : IPlotDataBuilder {
  public IPlotDataModel _buildPlotData(IPlotDefinition plotDefinition, IDataSource dataSource) {
  var plotData = _createData(plotDefinition,dataSource);
  plotData._initialize();
  return plotData;
}

      protected IPlotDataModel _createData(IPlotDefinition plotDefinition, IDataSource dataSource) {
  return new _HierarchicalPlotDataModel(dataSource,plotDefinition);
}
}
}
