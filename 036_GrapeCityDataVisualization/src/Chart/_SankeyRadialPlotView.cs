/*
 * Builds and exposes the views of a radial Sankey plot. The constructor turns every flow in the
 * data model into a flow view linked to a shared source and target node view. The flow views and
 * the distinct node views are grouped into two arrays on `_visualViews`. Layout first runs the
 * base layout and then hands the plot to the radial layouter, which places nodes and then flows.
 * Traversal, layout shapes and the node label overlay all read the same `_nodeViews` and
 * `_flowViews` lists that building fills.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public class _SankeyRadialPlotView<TOwnerView> : _SankeyPlotView<TOwnerView, ISankeyRadialPlotDefinition,
        ISankeyRadialNodeView, ISankeyRadialFlowView>, ISankeyRadialPlotView where TOwnerView : IPlotListLayoutView {
        public _SankeyRadialPlotView(TOwnerView layoutView, ISankeyRadialPlotDefinition definition, ISankeyPlotDataModel plotData) : base(layoutView, definition, plotData) {
            // Content is built once, in the constructor, from the data model the base constructor
            // received; nothing shown rebuilds it later.
            _buildContent(_dataModel);
        }

        /// <summary>
        /// The base layout runs before the radial layouter, which then positions nodes on the
        /// circle and lays out each flow.
        /// </summary>
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context) {
            base._layoutContent(render, rectangle, context);

            _SankeyRadialPlotViewLayouter._defaultLayouter._layout(render, rectangle, context, this);
        }

        protected override void _drawView(IRender render, IRenderContext context) {
            base._drawView(render, context);
        }

        /// <summary>
        /// Node order follows first appearance, with the source before the target in each flow. For
        /// example, flows A→B and B→C yield nodes A, B, C, and node B gets one income and one
        /// outcome.
        /// </summary>
        private void _buildContent(ISankeyPlotDataModel dataModel) {
            var flowViews = new List<ISankeyRadialFlowView>();
            var targetNodeViews = new List<ISankeyRadialNodeView>();

            ISankeyRadialNodeView sourceNodeView;
            ISankeyRadialNodeView targetNodeView;
            ISankeyRadialFlowView flowView;

            foreach (var flowDataModel in dataModel._flows) {
                // Flows with a null source are skipped entirely, so they get no flow view and add
                // no nodes. The target is not checked here.
                if (flowDataModel._source != null) {
                    sourceNodeView = _findOrBuildNodeView(_nodeViews, flowDataModel._source);

                    targetNodeView = _findOrBuildNodeView(_nodeViews, flowDataModel._target);

                    flowView = new _SankeyRadialFlowView(this, flowDataModel, sourceNodeView, targetNodeView, _sankeyFlowPointStyleBuilder);

                    flowViews.push(flowView);
                    _flowViews.push(flowView);

                    targetNodeView._incomes.push(flowView);
                    sourceNodeView._outcomes.push(flowView);

                    // Despite its name, this list collects every distinct node view a flow
                    // touches, sources included, each only once.
                    if (targetNodeViews.indexOf(sourceNodeView) < 0) {
                        targetNodeViews.push(sourceNodeView);
                    }

                    if (targetNodeViews.indexOf(targetNodeView) < 0) {
                        targetNodeViews.push(targetNodeView);
                    }
                }
            }

            // The array of all flow views is pushed onto `_visualViews` before the array of node
            // views.
            _visualViews.push(flowViews.toArray());
            _visualViews.push(targetNodeViews.toArray());
        }

        /// <summary>
        /// Lookup is a linear scan that uses the shared data-value comparer, so equal values map to
        /// one node view. A missing value gets a new view, which is appended to the list passed in.
        /// </summary>
        private ISankeyRadialNodeView _findOrBuildNodeView(List<ISankeyRadialNodeView> nodeViews, DataValueType value) {
            foreach (var nodeView in nodeViews) {
                if (((IEqualityComparer<DataValueType>)_DataValueTypeEqualityComparer._dataValueTypeEqualityComparer)._equalsWith(nodeView._value, value)) {
                    return nodeView;
                }
            }

            var newNodeView = new _SankeyRadialNodeView(this, value, _sankeyNodeStyleBuilder);

            nodeViews.push(newNodeView);

            return newNodeView;
        }

        public ISankeyRadialPlotDefinition _sankeyPlotDefinition() {
            return _definition;
        }

        public ISankeyRadialCoordinateSystemView _sankeyCoordinateSystemView() {
            return _coordinateSystemView() as ISankeyRadialCoordinateSystemView;
        }

        /// <summary>
        /// Node shapes come first, then flow shapes, each in list order.
        /// </summary>
        public List<_RectangleShape> _getLayoutShapes() {
            var result = new List<_RectangleShape>();

            foreach (var nodeView in _nodeViews) {
                result.push(nodeView._getLayoutShape());
            }

            foreach (var flowView in _flowViews) {
                result.push(flowView._getLayoutShape());
            }

            return result;
        }

        public override ISankeyPlotDefinition _getSankeyPlotDefinition() {
            return _definition;
        }

        public override void _traverseNodeView<TContext>(ITraverseViewCallBack<ISankeyNodeView, TContext> callback,
            TContext context) {
            _TraverseViewUtility._traverseViewArray<ISankeyNodeView, ISankeyRadialNodeView, TContext>(callback, _nodeViews, context);
        }

        public override void _traverseFlowView<TContext>(ITraverseViewCallBack<ISankeyFlowView, TContext> callback,
            TContext context) {
            _TraverseViewUtility._traverseViewArray<ISankeyFlowView, ISankeyRadialFlowView, TContext>(callback, _flowViews, context);
        }

        /// <summary>
        /// The node label overlay is added only when the definition supplies a node label overlay
        /// definition.
        /// </summary>
        protected override void _prepareDataLabelOverlay() {
            base._prepareDataLabelOverlay();

            var nodeLabelOverlayDefinition = _getSankeyPlotDefinition()._nodeLabelOverlayDefinition;

            if (nodeLabelOverlayDefinition != null) {
                _getOverlayViews()
                    .push(new _SankeyNodeLabelOverlayView<ISankeyRadialPlotView>(this, nodeLabelOverlayDefinition, new _SankeyNodeLabelViewBuilder()));
            }
        }
    }
}
