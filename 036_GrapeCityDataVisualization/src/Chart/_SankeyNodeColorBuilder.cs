/*
 * Chooses a node's fill color by first asking the plot definition's value color provider for a
 * color matching the node's value; only when that returns null does it take the next color from an
 * iterator.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyNodeColorBuilder : ISankeyNodeColorBuilder
    {
        public IColor _buildNodeColor(ISankeyNodeView nodeView)
        {
            var plotView = nodeView._getSankeyPlotView();
            var color = plotView._getSankeyPlotDefinition()._nodeValueColorProvider._colorWithValue(nodeView._value);
            if (color == null)
            {
                color = _plotColorIterator1(plotView)._next();
            }
            return color;
        }

        IColorIterator _plotColorIterator1(ISankeyPlotView plotView)
        {
            var colorIterator = plotView._getSankeyPlotDefinition()._nodeColorIterator();
            // When the definition has no node color iterator, the plot area's shared iterator is
            // used instead.
            if (colorIterator == null)
            {
                colorIterator = plotView._getLayoutView()._getPlotAreaView()._colorIterator;
            }
            return colorIterator;
        }
    }
}
