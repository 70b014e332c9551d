/*
 * Collects what a Sankey plot is drawn from. This covers its encodings and its node label overlay.
 * Nodes and flows each get their own palette color provider, value color provider and color
 * iterator. It also provides a comparer that orders visual views, the node text option, the node
 * and flow tooltip options, and the Sankey plot config option.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISankeyPlotDefinition : IPlotDefinition
    {
        ISankeyEncodingsDefinition _encodingsDefinition { get; }

        ISankeyNodeLabelOverlayDefinition _nodeLabelOverlayDefinition { get; }

        IPaletteColorProvider _nodePaletteColorProvider { get; }

        IValueColorProvider _nodeValueColorProvider { get; }

        IPaletteColorProvider _flowPaletteColorProvider { get; }

        IValueColorProvider _flowValueColorProvider { get; }

        IComparer<IView> _visualViewOrderComparer { get; }

        IColorIterator _nodeColorIterator();

        IColorIterator _flowColorIterator();

        IPlotConfigTextOption _getNodeTextOption();

        IPlotConfigTooltipOption _getNodeTooltipOption();

        IPlotConfigTooltipOption _getFlowTooltipOption();

        ISankeyPlotConfigOption _getSankeyPlotConfigOption();
    }
}
