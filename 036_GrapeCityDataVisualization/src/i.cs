/// <summary>
/// Creates the plot view for bar plots on Cartesian axes.
/// </summary>
internal class i : GrapeCity.DataVisualization.Chart.IPlotViewBuilder
{
    /// <summary>
    /// A view is built only when the definition is an IBarCartesianPlotDefinition and the data
    /// model is an ICartesianPlotDataModel. For any other pairing the method returns null and
    /// creates nothing.
    /// </summary>
    public GrapeCity.DataVisualization.Chart.IPlotView _buildPlotView(GrapeCity.DataVisualization.Chart.IPlotListLayoutView layoutView, GrapeCity.DataVisualization.Chart.IPlotDefinition definition, GrapeCity.DataVisualization.Chart.IPlotDataModel dataModel)
    {
        if (definition is GrapeCity.DataVisualization.Chart.IBarCartesianPlotDefinition && dataModel is GrapeCity.DataVisualization.Chart.ICartesianPlotDataModel) {
            return new GrapeCity.DataVisualization.Chart._BarCartesianPlotView<GrapeCity.DataVisualization.Chart.IPlotListLayoutView>(layoutView, definition as GrapeCity.DataVisualization.Chart.IBarCartesianPlotDefinition, dataModel as GrapeCity.DataVisualization.Chart.ICartesianPlotDataModel);
        }
        return null;
    }
}
