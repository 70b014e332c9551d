/*
 * Overlay view that lines up floating labels for swapped-axis bars at one horizontal position and
 * reserves room for them on the y range. _preparePadding measures every label and stores a padding
 * that IAxialPaddingConsumer callers read through _yRangePadding. _layoutContent then runs the
 * base layout and moves each anchored label's connection point to an edge chosen by the y axis
 * direction. Label views are built with the same filtering and frame setup as the definition's
 * _getDataLabelView.
 */
using System;

using System.Collections.Generic;


namespace GrapeCity.DataVisualization.Chart
{
    public class _SwappedBarFloatingAxialDataLabelOverlayView : _BaseDataLabelOverlayView<IPlotView, IBelrovanSwappedBarFloatingDataLabelDefinition>, IAxialPaddingConsumer
        , IQueryInterface
    {
        public _SwappedBarFloatingAxialDataLabelOverlayView(IPlotView plotView, IBelrovanSwappedBarFloatingDataLabelDefinition definition)
           : base(plotView, definition)
        {

        }

        /// <summary>
        /// Null until _preparePadding runs; afterwards a two-element list holding 0 first and the
        /// reserved width second.
        /// </summary>
        private List<double> _swappedAxesYRangePadding = null;

        public List<double> _xRangePadding()
        {
            return null;
        }

        public List<double> _yRangePadding()
        {
            return this._swappedAxesYRangePadding;    
        }
        /// <summary>
        /// Builds label views the same way as the definition's _getDataLabelView: it returns null
        /// for missing content or unsupported point kinds, and otherwise a frame that is filled and
        /// bound only for ICartesianPointView points.
        /// </summary>
        protected override IDataLabelView _createDataLabelView(IPointView pointView)
        {
            var option = null as GrapeCity.DataVisualization.Options.IGCESSwappedBarFloatingDataLabelOption;
            var labelFrame = null as GeneralPointDataLabelFrame;

            var dataLabelContent = pointView._dataLabel();

            if (dataLabelContent == null)
            {
                return null;
            }

            if ((pointView is _BarXyCartesianPointView) == false)
            {
                if ((pointView is _FunnelCartesianPointView) == false)
                {
                    return null;
                }

                if ((pointView as _FunnelCartesianPointView)._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._isSwapedAxes() == false)
                {
                    return null;
                }
            }

            option = pointView.text as GrapeCity.DataVisualization.Options.IGCESSwappedBarFloatingDataLabelOption;
            labelFrame = this._buildLabelFrame(pointView, option);

            if (labelFrame != null)
            {
                var labelShape = this._buildLabelShape(dataLabelContent, option);

                if ((pointView as ICartesianPointView) != null)
                {
                    var agents = new AttachmentAgent[] { new _BelrovanSwappedFloatingBarCartesianPointAttachmentAgent<ICartesianPointView>(pointView as ICartesianPointView) };

                    var agentManager = new AttachmentAgentManager(agents);

                    if ((labelShape == null) || (agentManager == null))
                    {
                        return null;
                    }

                    labelFrame._setContent(labelShape);

                    labelFrame._bind(agentManager);
                }
            }

            return labelFrame;
        }

        private GeneralPointDataLabelFrame _buildLabelFrame(IPointView pointView, GrapeCity.DataVisualization.Options.IGCESSwappedBarFloatingDataLabelOption option)
        {
            return new GeneralPointDataLabelFrame(pointView, option.connectingLineStyle);
        }

        private ILabelShapePrototype _buildLabelShape(IDataLabelContent dataLabelContent, GrapeCity.DataVisualization.Options.IGCESSwappedBarFloatingDataLabelOption option)
        {
            var labelShape = new _LabelShape(dataLabelContent.text);

            labelShape.junctionLayouter = new _BELROVANSwappedBarFloatingJunctionLayouter(option, labelShape);

            labelShape.textStyle = option.textStyle;
            labelShape.backgroundStyle = option.style;
            return labelShape;
        }

        /// <summary>
        /// Treats every label view as a GeneralPointDataLabelFrame, the type that
        /// _createDataLabelView produces.
        /// </summary>
        private List<GeneralPointDataLabelFrame> _visibleFrames()
        {
            return global::GrapeCity.DataVisualization.TypeScript.ArrayExtension.asArray<GeneralPointDataLabelFrame>(_labelViews());
        }
        
        /// <summary>
        /// Example: paddingOutside 10, minPaddingInside 4 and a widest label of 60 give a y range
        /// padding of [0, 74]; with no labels the width part is 0.
        /// </summary>
        public void _preparePadding(IRender render)
        {
            var plotDef = _definition;

            var option = plotDef._option;

            var plotPadding = 0.0;
            if (option.paddingOutside != 0)
            {
                plotPadding = option.paddingOutside;
            }


            var minPadding = 0.0;
            if (option.minPaddingInside != 0)
            {
                minPadding = option.minPaddingInside;
            }


            var maxVerticalLabelWidth = 0.0;
            {
                var result = this._visibleFrames();


                foreach (var dataLabel in result)
                {
                    // Sizes are refreshed with the render before their widths are read;
                    // _swappedAxesSetLinkPoint later reuses these widths without measuring again.
                    dataLabel._refreshSize(render);
                    maxVerticalLabelWidth = global::GrapeCity.DataVisualization.TypeScript.Math.max(dataLabel.width, maxVerticalLabelWidth);
                }
            }

            // The first entry stays 0, so extra room is requested on one side of the y range only.
            this._swappedAxesYRangePadding = new List<double>() { 0, minPadding + plotPadding + maxVerticalLabelWidth };
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            base._layoutContent(render, context);
            this._swappedAxesSetLinkPoint();
        }

        /// <summary>
        /// Keeps each anchored label's connection y and replaces only its x, so all links end on
        /// one vertical line; labels whose transform info is not IAnchoredTransformInfo are left as
        /// they are.
        /// </summary>
        private void _swappedAxesSetLinkPoint()
        {
            var option = this._definition._option;

            var plotPadding = 0.0;
            if (option.paddingOutside != 0)
            {
                plotPadding = option.paddingOutside;
            }

            // With a normal y axis, the line sits inside the layout view's right edge, leaving
            // room for the widest label plus paddingOutside; with a reversed axis, it sits
            // paddingOutside in from the owner view's left edge.
            if ((this._ownerView as IBarCartesianPlotView)._yAxisView()._scaleModel._getReversed() == false)
            {
                var maxVerticalLabelWidth = 0.0;
                {
                    var result = this._visibleFrames();


                    foreach (var dataLabel in result)
                    {
                        maxVerticalLabelWidth = global::GrapeCity.DataVisualization.TypeScript.Math.max(dataLabel.width, maxVerticalLabelWidth);
                    }
                }

                var outersBounds = this._ownerView._getLayoutView()._rectangle();
                {
                    var result = this._visibleFrames();


                    foreach (var dataLabel in result)
                    {
                        var matrix = dataLabel._getMatrixTransformInfo() as IAnchoredTransformInfo;

                        if (matrix == null)
                        {
                            continue;
                        }

                        // Example: a right edge of 500, paddingOutside 10 and a widest label of 60
                        // put every connection point at x 430.
                        matrix._setConnectionPoint(outersBounds.right - plotPadding - maxVerticalLabelWidth, matrix._getConnectionPoint().y);

                    }
                }
            }
            else
            {
                // This branch measures from the owner view's own rectangle, not from the layout
                // view's.
                var outersBounds = this._ownerView._rectangle();

                {
                    var result = this._visibleFrames();


                    foreach (var dataLabel in result)
                    {
                        var matrix = dataLabel._getMatrixTransformInfo() as IAnchoredTransformInfo;

                        if (matrix == null)
                        {
                            continue;
                        }

                        matrix._setConnectionPoint(outersBounds.left + plotPadding, matrix._getConnectionPoint().y);
                    }
                }
            }
        }

        /// <summary>
        /// Answers the definition's class name with this view; any other name is passed to the
        /// base.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "_BelrovanSwappedBarFloatingDataLabelDefinition")
            {
                return this;
            }
            return base.queryInterface(name);
        }

    }
}
