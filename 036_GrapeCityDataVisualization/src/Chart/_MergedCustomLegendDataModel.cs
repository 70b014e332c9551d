/*
 * A merged itemized legend data model holding custom value-point items; its constructor only
 * forwards the plot and plot-area legend models to the base.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MergedCustomLegendDataModel : _MergedItemizedLegendDataModel<_CustomItemizedValuePointLegendItem>
    {
        public _MergedCustomLegendDataModel(ILegendDataModel plotLegendDataModel, ILegendDataModel plotAreaLegendDataModel): base(plotLegendDataModel, plotAreaLegendDataModel)
        {
        }
    }
    
}
