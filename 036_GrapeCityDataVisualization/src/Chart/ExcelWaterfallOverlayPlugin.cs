/*
 * Supplies connector-line overlays for waterfall plots and registers itself as a plugin that
 * answers to two query names. A shared default instance is exposed, with name and type both set to
 * the class name and priority set to zero. When a waterfall plot's bar options have connector
 * lines turned on, it creates an Excel-style connecting-line definition that carries the
 * configured connector line style.
 */
using static GrapeCity.DataVisualization.Chart._WaterfallTraitInfoDataModel;
using static GrapeCity.DataVisualization.Chart._SeriesUtility;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class ExcelWaterfallOverlayPlugin : _DefaultWaterfallOverlayDefinitionBuilder, IPlugin
    {
        public static readonly ExcelWaterfallOverlayPlugin defaultPlugin = new ExcelWaterfallOverlayPlugin();
      
        public ExcelWaterfallOverlayPlugin()
        {
            name = nameof(ExcelWaterfallOverlayPlugin);
            type = nameof(ExcelWaterfallOverlayPlugin);
            priority = 0;
        }
        /// <summary>
        /// Returns null for plots that are not waterfall plots, and for waterfall plots whose bar
        /// config has connectorLines set to false.
        /// </summary>
        public override IOverlayDefinition _buildWaterfallOverlayDefinition(IPlotDefinition plotDefinition)
        {            
            if(plotDefinition is IWaterfallPlotDefinition)
            {
                if (plotDefinition._plotConfigOption.bar.connectorLines)
                {
                    return new _ExcelWaterfallConnectingLineDefinition(plotDefinition, plotDefinition._plotConfigOption.bar.connectorLineStyle);
                }
            }
            return null;
        }

        /// <summary>
        /// These properties hide the inherited members of the same names with `new`, so code
        /// reading them through the base type sees the base members, not these values.
        /// </summary>
        public new string name { get; private set; }
        public new string type { get; private set; }
        public new double priority { get; private set; }

        /// <summary>
        /// Returns this instance for the plugin name and for the waterfall overlay builder name;
        /// any other name gets null.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == PluginName)
            {
                return this;
            }
            if (name == _WaterfallOverlayDefinitionBuilderPluginName)
            {
                return this;
            }
            return null;
        }
    }
}
