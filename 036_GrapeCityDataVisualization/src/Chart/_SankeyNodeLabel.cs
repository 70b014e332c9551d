using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    ///    <para>UID[doc-_SankeyNodeLabelOverlayDefinition]
    /// A datalabel overlay definition.
    /// </para>
    /// </summary>
    public class _SankeyNodeLabelOverlayDefinition : _BaseOverlayDefinition<IPlotConfigTextOption>, ISankeyNodeLabelOverlayDefinition
    {
        public _SankeyNodeLabelOverlayDefinition(IPlotDefinition plotDefinition, IPlotConfigTextOption option) : base(plotDefinition, option, OverlayDisplay.Front)
        {
        }
    }

    /// <summary>
    /// A class instance of which is used to create an ISankeyNodeLabelOverlayDefinition.
    /// </summary>
    public class _SankeyNodeLabelOverlayDefinitionBuilder : ISankeyNodeLabelOverlayDefinitionBuilder
    {
        /// <summary>
        ///    <para>UID[doc-member-_SankeyNodeLabelOverlayDefinitionBuilder._buildNodeLabelOverlayDefinition(2)]
        /// Build a ISankeyNodeLabelOverlayDefinition instance from an IPlotConfigTextOption.
        /// </para>
        /// </summary>
        public ISankeyNodeLabelOverlayDefinition _buildNodeLabelOverlayDefinition(IPlotDefinition plotDefinition, IPlotConfigTextOption option)
        {
            if (option != null && option.scope == "")
            {
                return new _SankeyNodeLabelOverlayDefinition(plotDefinition, option);
            }

            return null;
        }

        
    }
}
