using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Legend items of one plot collected to be put back in reverse order, at the position of the
    /// first of them.
    /// </summary>
    public class _AxisGroupItem
    {
        public _AxisGroupItem(IPlotDefinition plotDefinition, int index, List<ILegendItemView> items)
        {
            this.plotDefinition = plotDefinition;
            this.index = index;
            this.items = items;
        }

        public IPlotDefinition plotDefinition { get; }
        public int index { get; }
        public List<ILegendItemView> items { get; }
    }
}
