/*
 * Builds the normal, hover, selected and unselected styles for Sankey nodes. The normal style
 * starts from fixed defaults and takes the node's palette color as its fill. It then has the node
 * option's style applied, and finally the node's own internal style. Each state style starts from
 * a style built with a null border width. It then has layers applied in order: the general
 * config's state style (selected and unselected only), then the plot config's, then the node
 * option's.
 */
using static GrapeCity.DataVisualization.Chart._HiddenNames;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _SankeyNodeStyleBuilder : ISankeyNodeStyleBuilder
    {
        public _SankeyNodeStyleBuilder(ISankeyNodeColorBuilder nodeColorBuilder = null)
        {
            // A null argument gets a new _SankeyNodeColorBuilder, and the property is assigned
            // only here.
            _nodeColorBuilder = nodeColorBuilder != null ? nodeColorBuilder : new _SankeyNodeColorBuilder();
        }

        public ISankeyNodeColorBuilder _nodeColorBuilder { get; private set; }

        public IStyle _buildNodeStyle(ISankeyNodeView nodeView)
        {
            var ret = _getDefaultStyle1();
            // The palette color is set before the option layers, so those layers are applied over
            // it.
            _setFill1(ret, nodeView._paletteColor);
            _setNodeDefaultFill1(ret, nodeView);
            return ret;
        }

        public IStyle _buildNodeHoverStyle(ISankeyNodeView nodeView)
        {
            IStyle style = null;
            ISankeyNodeOption nodeOption = null;
            double? borderWidth = null;
            style = _StyleUtility._buildStyle(borderWidth);
            // Unlike the selected and unselected builders, hover has no general config layer; the
            // plot-level hover style goes first.
            _OptionUtility._applyDataPointStyleOption(style, nodeView._getSankeyPlotView()._getDefinition()._plotConfigOption.hoverStyle);
            nodeOption = nodeView._getSankeyPlotView()._getSankeyPlotDefinition()._getSankeyPlotConfigOption().node;
            // Without a node option, only the plot-level layer is applied.
            if (nodeOption != null)
            {
                _OptionUtility._applyDataPointStyleOption(style, nodeOption.hoverStyle);
            }
            return style;
        }

        public IStyle _buildNodeSelectedStyle(ISankeyNodeView nodeView)
        {
            IStyle style = null;
            ISankeyNodeOption nodeOption = null;
            double? borderWidth = null;
            style = _StyleUtility._buildStyle(borderWidth);
            // The general config layer comes before the plot config layer, and the unselected
            // builder uses the same order.
            _OptionUtility._applyDataPointStyleOption(style, nodeView._getSankeyPlotView()._getDefinition()._dvConfigOption.selectedStyle);
            _OptionUtility._applyDataPointStyleOption(style, nodeView._getSankeyPlotView()._getDefinition()._plotConfigOption.selectedStyle);
            nodeOption = nodeView._getSankeyPlotView()._getSankeyPlotDefinition()._getSankeyPlotConfigOption().node;
            if (nodeOption != null)
            {
                _OptionUtility._applyDataPointStyleOption(style, nodeOption.selectedStyle);
            }
            return style;
        }

        public IStyle _buildNodeUnselectedStyle(ISankeyNodeView nodeView)
        {
            IStyle style = null;
            ISankeyNodeOption nodeOption = null;
            double? borderWidth=null;
            style = _StyleUtility._buildStyle(borderWidth);
            _OptionUtility._applyDataPointStyleOption(style, nodeView._getSankeyPlotView()._getDefinition()._dvConfigOption.unselectedStyle);
            _OptionUtility._applyDataPointStyleOption(style, nodeView._getSankeyPlotView()._getDefinition()._plotConfigOption.unselectedStyle);
            nodeOption = nodeView._getSankeyPlotView()._getSankeyPlotDefinition()._getSankeyPlotConfigOption().node;
            if (nodeOption != null)
            {
                _OptionUtility._applyDataPointStyleOption(style, nodeOption.unselectedStyle);
            }
            return style;
        }

        private IStyle _getDefaultStyle1()
        {
            return _StyleUtility._buildStyle(1, null, 1, MagicString1, 1, MagicString1);
        }

        private void _setFill1(IStyle style, IColor color)
        {
            style.fill = color;
        }

        private void _setNodeDefaultFill1(IStyle style, ISankeyNodeView nodeView)
        {
            // The node option is read from the plot config on every call rather than cached.
            var styleOptions = nodeView._getSankeyPlotView()._getSankeyPlotDefinition()._getSankeyPlotConfigOption().node;
            if (styleOptions != null)
            {
                _OptionUtility._applyDataPointStyleOption(style, styleOptions.style);
            }
            // The node's internal style is applied last and whether or not a node option exists.
            _OptionUtility._applyDataPointStyleOption(style, nodeView._internalStyle());
        }
    }
}
