/*
 * Builds the drawing style of Sankey flows for the default, selected, unselected and hover states.
 * Each state style starts empty and layers option levels in a fixed order, so a later level
 * overrides only the fields it sets. Selected and unselected use global, plot and flow options;
 * hover uses plot and flow only. In Default color mode a flow's style comes from the flow options
 * plus the color given to `_applyColor`. In the other modes node fill and stroke options and the
 * nodes' own colors are applied first. Gradient mode builds fill and stroke gradients through the
 * color builder's `_createFlowGradientColor`.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyFlowPointStyleBuilder : _PointStyleBuilder<ISankeyFlowView>
    {
        /// <summary>
        /// A point style builder; with useSymbolStyle the symbol style options apply, and the color
        /// builder gives the point colors.
        /// </summary>
        public _SankeyFlowPointStyleBuilder(bool useSymbolStyle = false, IPointColorBuilder pointColorBuilder = null) : base(useSymbolStyle, pointColorBuilder)
        {
        }

        public override IStyle _buildSelectedPointStyle(IPointView pointView, ISelectionStyleOption apiSelectedStyle)
        {
            // A non-flow view throws here before any style is built.
            var localPointView = _toPointView(pointView);
            // All-null fields mean any field that no option level sets stays unset.
            IStyle pointStyle = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
            _applyDataPointStyleOption(pointStyle, localPointView._getPlotView()._getDefinition()._dvConfigOption.selectedStyle);
            _applyDataPointStyleOption(pointStyle, localPointView._getPlotView()._getDefinition()._plotConfigOption.selectedStyle);
            _applyDataPointStyleOption(pointStyle, localPointView._getSankeyPlotView()._getSankeyPlotDefinition()._getSankeyPlotConfigOption().flow.selectedStyle);
            return pointStyle;
        }

        public override IStyle _buildUnselectedPointStyle(IPointView pointView)
        {
            var localPointView = _toPointView(pointView);
            IStyle pointStyle = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
            _applyDataPointStyleOption(pointStyle, localPointView._getPlotView()._getDefinition()._dvConfigOption.unselectedStyle);
            _applyDataPointStyleOption(pointStyle, localPointView._getPlotView()._getDefinition()._plotConfigOption.unselectedStyle);
            _applyDataPointStyleOption(pointStyle, localPointView._getSankeyPlotView()._getSankeyPlotDefinition()._getSankeyPlotConfigOption().flow.unselectedStyle);
            return pointStyle;
        }

        public override IStyle _buildHoverPointStyle(IPointView pointView)
        {
            var localPointView = _toPointView(pointView);
            IStyle pointStyle = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
            // Hover has no global config level, unlike the selected and unselected styles.
            _applyDataPointStyleOption(pointStyle, localPointView._getPlotView()._getDefinition()._plotConfigOption.hoverStyle);
            _applyDataPointStyleOption(pointStyle, localPointView._getSankeyPlotView()._getSankeyPlotDefinition()._getSankeyPlotConfigOption().flow.hoverStyle);
            return pointStyle;
        }

        protected override ISankeyFlowView _toPointView(IPointView pointView)
        {
            if (pointView is ISankeyFlowView)
                return (ISankeyFlowView)pointView;
            throw new RuntimeError(ErrorCode.ParameterSankeyFlowViewInvalid);
        }

        protected override IStyle _buildDefaultStyle()
        {
            var opacity = DVConstraints.PlotConfig.DataPoint.Style;
            // Only the fill opacity comes from the data-point constants; the other arguments are
            // fixed.
            return _StyleUtility._buildStyle(opacity.FillOpacity, null, 1, null, 1, null, null);
        }

        protected override void _applyColor(IStyle style, IColor color, ISankeyFlowView pointView)
        {
            // A null color leaves any fill and stroke already on the style untouched.
            if (color != null)
            {
                style.fill = color;
                style.stroke = color;
            }
        }

        protected override void _applyDataPointStyle(IStyle style, ISankeyFlowView pointView)
        {
            ISankeyFlowOption flowOption = pointView._getSankeyPlotView()._getSankeyPlotDefinition()._getSankeyPlotConfigOption().flow;
            var sankeyColorMode = flowOption.colorMode;
            // `_applyDataPointStyleOption` copies no fill or stroke, so in Default mode the flow's
            // color comes only through `_applyColor`.
            if (sankeyColorMode == SankeyColorMode.Default)
            {
                _applyDataPointStyleOption(style, flowOption.style);
                _applyDataPointStyleOption(style, pointView._internalStyle());
            }
            else
            {
                // The order matters in non-default modes: node option colors come first, the
                // nodes' own colors override them, and then flow options set opacity, width and
                // dash.
                ISankeyNodeOption nodeOption = pointView._getSankeyPlotView()._getSankeyPlotDefinition()._getSankeyPlotConfigOption().node;
                IDataPointStyleOption dataStyle = null;
                if (nodeOption != null)
                {
                    dataStyle = nodeOption.style;
                    _applyNodeColorOption(style, dataStyle);
                }
                _applyNodeInternalColor(style, pointView, sankeyColorMode, dataStyle);
                _applyDataPointStyleOption(style, flowOption.style);
                _applyDataPointStyleOption(style, pointView._internalStyle());
            }
        }

        protected void _applyNodeColorOption(IStyle style, IDataPointStyleOption nodeStyleOption)
        {
            // Only the fill or stroke the option actually sets is replaced, each converted from
            // its option form to a color.
            if (nodeStyleOption == null)
                return;
            if (nodeStyleOption.fill != null)
            {
                style.fill = _OptionUtility._colorFromOption(nodeStyleOption.fill);
            }
            if (nodeStyleOption.stroke != null)
            {
                style.stroke = _OptionUtility._colorFromOption(nodeStyleOption.stroke);
            }
        }

        /// <summary>
        /// Only opacity, stroke width and dash are copied; fill and stroke in the option are
        /// ignored here.
        /// </summary>
        private void _applyDataPointStyleOption(IStyle style, IDataPointStyleOption styleOption)
        {
            if (styleOption == null)
                return;
            if (styleOption.fillOpacity != null)
                style.fillOpacity = styleOption.fillOpacity;
            if (styleOption.strokeOpacity != null)
                style.strokeOpacity = styleOption.strokeOpacity;
            // Only the `top` side of the stroke width option is used for the single stroke width.
            if (styleOption.strokeWidth != null)
                style.strokeWidth = styleOption.strokeWidth.top;
            if (styleOption.strokeDasharray != null)
                style.strokeDasharray = styleOption.strokeDasharray;
        }

        /// <summary>
        /// Source and Target copy that node's own fill and stroke. Gradient reads both nodes and
        /// builds a fill or stroke gradient only when at least one end sets that color itself. For
        /// example, a source fill of red, with no target fill and no node option fill, uses the
        /// target's palette blue and gives red to blue.
        /// </summary>
        protected virtual void _applyNodeInternalColor(IStyle style, ISankeyFlowView pointView, SankeyColorMode colorMode, IDataPointStyleOption nodeStyleOption)
        {
            if (colorMode == SankeyColorMode.Source)
                _applyNodeColorOption(style, pointView._getSourceNodeView()._internalStyle());
            else if (colorMode == SankeyColorMode.Target)
                _applyNodeColorOption(style, pointView._getTargetNodeView()._internalStyle());
            else if (colorMode == SankeyColorMode.Gradient)
            {
                var sourceNode = pointView._getSourceNodeView();
                var targetNode = pointView._getTargetNodeView();
                var sourceStyle = sourceNode._internalStyle();
                var targetStyle = targetNode._internalStyle();
                IColor fillStartColor = null;
                IColor fillEndColor = null;
                IColor strokeStartColor = null;
                IColor strokeEndColor = null;
                if (sourceStyle != null)
                {
                    fillStartColor = sourceStyle.fill == null ? null : _OptionUtility._colorFromOption(sourceStyle.fill);
                    strokeStartColor = sourceStyle.stroke == null ? null : _OptionUtility._colorFromOption(sourceStyle.stroke);
                }
                if (targetStyle != null)
                {
                    fillEndColor = targetStyle.fill == null ? null : _OptionUtility._colorFromOption(targetStyle.fill);
                    strokeEndColor = targetStyle.stroke == null ? null : _OptionUtility._colorFromOption(targetStyle.stroke);
                }

                if (fillStartColor != null || fillEndColor != null)
                {
                    fillStartColor = _getFlowGradientColor(fillStartColor, nodeStyleOption, sourceNode._paletteColor, true);
                    fillEndColor = _getFlowGradientColor(fillEndColor, nodeStyleOption, targetNode._paletteColor, true);
                    // Without a color builder that implements `ISankeyFlowPointColorBuilder` no
                    // gradient is built and the fill keeps its earlier value.
                    if (this._pointColorBuilder is ISankeyFlowPointColorBuilder)
                    {
                        var pointColorBuilder = this._pointColorBuilder as ISankeyFlowPointColorBuilder;
                        style.fill = pointColorBuilder._createFlowGradientColor(fillStartColor, fillEndColor);
                    }
                }

                // Stroke is resolved separately from fill, so a flow can have a gradient fill and
                // a plain stroke.
                if (strokeStartColor != null || strokeEndColor != null)
                {
                    strokeStartColor = _getFlowGradientColor(strokeStartColor, nodeStyleOption, sourceNode._paletteColor, false);
                    strokeEndColor = _getFlowGradientColor(strokeEndColor, nodeStyleOption, targetNode._paletteColor, false);
                    if (this._pointColorBuilder is ISankeyFlowPointColorBuilder)
                    {
                        var pointColorBuilder = this._pointColorBuilder as ISankeyFlowPointColorBuilder;
                        style.stroke = pointColorBuilder._createFlowGradientColor(strokeStartColor, strokeEndColor);
                    }
                }
            }
        }
        /// <summary>
        /// Fallback order for one end of the gradient: the node's own color, then the node option's
        /// fill or stroke (chosen by `isFill`), then the node's palette color, which may itself be
        /// null.
        /// </summary>
        private IColor _getFlowGradientColor(IColor color, IDataPointStyleOption nodeStyleOption, IColor paletteColor, bool isFill)
        {
            if (color != null)
                return color;
            if (nodeStyleOption != null)
            {
                if (isFill && nodeStyleOption.fill != null)
                    return _OptionUtility._colorFromOption(nodeStyleOption.fill);
                if (!isFill && nodeStyleOption.stroke != null)
                    return _OptionUtility._colorFromOption(nodeStyleOption.stroke);
            }
            return paletteColor;
        }
    }
}
