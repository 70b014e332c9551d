/*
 * Inner plot area definition whose layout definitions are built once, in the constructor, from the
 * definition, plot options and axis options through the shared layout definition list builder.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _InnerPlotAreaDefinition : IInnerPlotAreaDefinition
    {
        public _InnerPlotAreaDefinition(IDefinition definition, List<IPlotOption> plotOptions, List<IAxisOption> axisOptions)
        {
            _layoutDefinitions = _LayoutDefinitionListBuilder.__layoutDefinitionListBuilder._buildLayoutDefinitions(definition, plotOptions, axisOptions);
        }

        public List<ILayoutDefinition> _layoutDefinitions { get; private set; }
    }
}
