/*
 * A merged itemized legend data model holding values-name items; its constructor only forwards the
 * plot and plot-area legend models to the base.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MergedValuesNameLegendDataModel : _MergedItemizedLegendDataModel<_ItemizedValuesNameLegendItem>
    {
        public _MergedValuesNameLegendDataModel(ILegendDataModel plotLegendDataModel, ILegendDataModel plotAreaLegendDataModel): base(plotLegendDataModel, plotAreaLegendDataModel)
        {
        }
    }
}
