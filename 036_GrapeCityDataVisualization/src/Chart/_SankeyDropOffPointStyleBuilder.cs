using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyDropOffPointStyleBuilder : _SankeyFlowPointStyleBuilder
    {
        protected override void _applyNodeInternalColor(IStyle style, ISankeyFlowView pointView, SankeyColorMode colorMode, IDataPointStyleOption nodeStyleOption)
        {
            if (colorMode == SankeyColorMode.Source || colorMode == SankeyColorMode.Palette)
            {
                this._applyNodeColorOption(style, pointView._getSourceNodeView()._internalStyle());
            }
        }
    }
}
