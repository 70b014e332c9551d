/*
 * Picks colors for Sankey drop-off flows by overriding two color hooks of the flow color builder;
 * the drop-off gradient is built once in the constructor and kept for the builder's lifetime.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyDropOffPointColorBuilder : _SankeyFlowPointColorBuilder
    {
        private readonly IColor _dropOffGradientColor;
        public _SankeyDropOffPointColorBuilder()
        {
            this._dropOffGradientColor = this.generateDropOffGradientColor();
        }
        private IColor generateDropOffGradientColor()
        {
            var colorStops = new List<IColorStop>()
            {
                new _ColorStop("#FFFFFFFF", 0),
                new _ColorStop("#FFF5DED7", 1),
            };
            return _LinearGradientColor._fromDegree(0, colorStops);
        }
        protected override IColor _getTargetModeColor(ISankeyNodeView targetNode)
        {
            // targetNode is ignored, so in target mode every drop-off flow gets the same shared
            // gradient instance.
            return this._dropOffGradientColor;
        }
        protected override IColor _getGradientModeColor(ISankeyNodeView sourceNode, ISankeyNodeView targetNode)
        {
            var paletteColor = sourceNode._paletteColor;
            // A source node with no palette color yields null here rather than any fallback color.
            if (paletteColor != null)
            {
                return paletteColor;
            }
            else
            {
                return null;
            }
        }
    }
}
