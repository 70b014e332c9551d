using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyDropOffPointStyleBuilder : _SankeyFlowPointStyleBuilder
    {
        /// <summary>
        /// A point style builder; with useSymbolStyle the symbol style options apply, and the color
        /// builder gives the point colors.
        /// </summary>
        public _SankeyDropOffPointStyleBuilder(bool useSymbolStyle = false, IPointColorBuilder pointColorBuilder = null) : base(useSymbolStyle, pointColorBuilder)
        {
        }

        protected override void _applyNodeInternalColor(IStyle style, ISankeyFlowView pointView, SankeyColorMode colorMode, IDataPointStyleOption nodeStyleOption)
        {
            if (colorMode == SankeyColorMode.Source || colorMode == SankeyColorMode.Palette)
            {
                this._applyNodeColorOption(style, pointView._getSourceNodeView()._internalStyle());
            }
        }
    }
}
