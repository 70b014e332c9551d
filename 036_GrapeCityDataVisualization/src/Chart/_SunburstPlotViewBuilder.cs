/*
 * Creates a sunburst plot view only when the definition is a sunburst definition, the model is
 * hierarchical, the axis mode is Cartesian or Radial, and the detail has more than one data field.
 * Otherwise it returns null, which rejects the input. These are the same axis-mode and field-count
 * checks that _SunburstPlotPlugin applies when building the definition.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @internal */
    internal class _SunburstPlotViewBuilder : IPlotViewBuilder
    {
        public IPlotView _buildPlotView(IPlotListLayoutView listLayoutView, IPlotDefinition plotDefinition, IPlotDataModel model)
        {
            if(plotDefinition is ISunburstPlotDefinition && model is IHierarchicalPlotDataModel)
            {
                var sunburstDefinition = plotDefinition as ISunburstPlotDefinition;
                // The axis mode is read from the definition's plot config, not from a raw option.
                var plotConfig = sunburstDefinition._plotConfigOption;
                if(plotConfig.axisMode == global::GrapeCity.DataVisualization.Options.AxisMode.Cartesian || plotConfig.axisMode == global::GrapeCity.DataVisualization.Options.AxisMode.Radial)
                {
                    var detailDefinition = sunburstDefinition._detailDefinition();
                    if(detailDefinition != null)
                    {
                        var dataFieldDefinitions = detailDefinition._dataFieldDefinitions;
                        // A detail with only one data field produces no view, for example a count
                        // of 1 fails this check and null is returned.
                        if(dataFieldDefinitions != null && dataFieldDefinitions.Count > 1)
                        {
                            return new _SunburstPlotView<IPlotListLayoutView>(listLayoutView, sunburstDefinition, model as IHierarchicalPlotDataModel);
                        }
                    }
                }
            }
            return null;
        }
    }
}
