/*
 * Supplies the stock waterfall overlay: for a waterfall plot whose bar options turn connector
 * lines on, it builds a connect-line definition using the configured connector line style.
 * Otherwise it returns null, so the collection can try other builders.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DefaultWaterfallOverlayDefinitionBuilder : IWaterfallOverlayDefinitionBuilder
    {
        public virtual IOverlayDefinition _buildWaterfallOverlayDefinition(IPlotDefinition plotDefinition)
        {
            if (plotDefinition is IWaterfallPlotDefinition)
            {
                if (plotDefinition._plotConfigOption.bar.connectorLines)
                {
                    return new _WaterfallConnectLineDefinition(plotDefinition, plotDefinition._plotConfigOption.bar.connectorLineStyle);
                }
            }
            return null;
        }

        public virtual IQueryInterface queryInterface(string name)
        {
            // Only the waterfall builder interface name is answered; any other name gives null.
            if (name == nameof(Chart.IWaterfallOverlayDefinitionBuilder))
            {
                return (IWaterfallOverlayDefinitionBuilder)this;
            }
            return null;
        }
    }
}
