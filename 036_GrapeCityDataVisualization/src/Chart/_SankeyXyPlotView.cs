/*
 * Builds and lays out an XY Sankey plot from a list of source/target flow records. The constructor
 * first runs a check over a matrix indexed by node position and throws if that check fails. It
 * then turns each flow into node and flow views, sharing one node view per distinct value and
 * recording which nodes act as sources and which as targets. Layout runs the shared Sankey base
 * first and then hands this plot to the default XY layouter.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyXyPlotView<TOwnerView> : _SankeyPlotView<TOwnerView, ISankeyXyPlotDefinition, ISankeyXyNodeView, ISankeyXyFlowView>, ISankeyXyPlotView
        where TOwnerView : IPlotListLayoutView
    {
        /// <summary>
        /// Nodes that start at least one flow or drop-off, in order of first appearance; a node can
        /// also be in _targetNodes.
        /// </summary>
        private readonly List<ISankeyXyNodeView> _sourceNodes;
        /// <summary>
        /// Nodes that end at least one real flow; drop-off flows never add to this list.
        /// </summary>
        private readonly List<ISankeyXyNodeView> _targetNodes;
        /// <summary>
        /// One builder shared by every drop-off view this plot creates.
        /// </summary>
        private readonly IPointStyleBuilder _dropOffPointStyleBuilder;

        public _SankeyXyPlotView(TOwnerView layoutView, ISankeyXyPlotDefinition definition, ISankeyPlotDataModel plotData) : base(layoutView, definition, plotData)
        {
            _dropOffPointStyleBuilder = new _SankeyDropOffPointStyleBuilder(false, null);

            // Both lists must exist before _createViews runs, since it pushes into them.
            _sourceNodes = new List<ISankeyXyNodeView>();
            _targetNodes = new List<ISankeyXyNodeView>();

            // Validation runs before any view is built, so invalid flow data throws before any
            // node or flow view is created.
            _verifyFlowDataForNodePlacement(plotData._flows);

            _createViews(plotData);
        }

        public ISankeyXyPlotDefinition _sankeyPlotDefinition()
        {
            return _definition;
        }

        public List<ISankeyXyNodeView> _getSourceNodeViews()
        {
            return _sourceNodes;
        }

        public List<ISankeyXyNodeView> _getTargetNodeViews()
        {
            return _targetNodes;
        }

        public override ISankeyPlotDefinition _getSankeyPlotDefinition()
        {
            return _definition;
        }

        public override void _traverseNodeView<TContext>(ITraverseViewCallBack<ISankeyNodeView, TContext> callback, TContext context)
        {
            _TraverseViewUtility._traverseViewArray(callback, _nodeViews, context);
        }

        public override void _traverseFlowView<TContext>(ITraverseViewCallBack<ISankeyFlowView, TContext> callback, TContext context)
        {
            _TraverseViewUtility._traverseViewArray(callback, _flowViews, context);
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)  //@Override
        {
            // The base layout runs first; only then does the default XY layouter get this plot.
            base._layoutContent(render, rectangle, context);

            _SankeyXyPlotViewLayouter._defaultLayouter._layout(render, context, this);
        }

        private void _verifyFlowDataForNodePlacement(List<ISankeyFlowDataModel> flowData)
        {
            // A false result from the matrix's _isSome check rejects the whole data set.
            bool noCycle = _getNoCyclicFlowOrder(flowData)._isSome();

            if (!noCycle)
                throw new RuntimeError(ErrorCode._SANKEY_DIAGRAM_DATA_INVALID);
        }

        private _Int32Array2D _getNoCyclicFlowOrder(List<ISankeyFlowDataModel> flowData)
        {
            int sourceOrder, targetOrder;
            List<DataValueType> nodeList = _getNodeList(flowData);
            // Square matrix sized by the number of distinct node values.
            _Int32Array2D int32Array2D = new _Int32Array2D(nodeList.Count);

            foreach (ISankeyFlowDataModel item in flowData)
            {
                // Indices are positions in first-appearance order: flows A→B and B→C give the list
                // [A, B, C] and mark cells (0,1) and (1,2).
                sourceOrder = ArrayExtension.indexOf<DataValueType>(nodeList, item._source);
                targetOrder = ArrayExtension.indexOf<DataValueType>(nodeList, item._target);
                int32Array2D._set(sourceOrder, targetOrder);
            }
            return int32Array2D;
        }

        /// <summary>
        /// Collects distinct source and target values in the order first met, using indexOf as the
        /// duplicate test, so cost grows quadratically with flow count.
        /// </summary>
        private List<DataValueType> _getNodeList(List<ISankeyFlowDataModel> flowData)
        {
            List<DataValueType> dataValueTypeList = new List<DataValueType>();
            foreach (ISankeyFlowDataModel item in flowData)
            {
                DataValueType dataValueType1 = item._source;
                DataValueType dataValueType2 = item._target;
                if (ArrayExtension.indexOf<DataValueType>(dataValueTypeList, dataValueType1) < 0)
                    ArrayExtension.push(dataValueTypeList, new DataValueType[1]
                    {
            dataValueType1
                    });
                if (ArrayExtension.indexOf<DataValueType>(dataValueTypeList, dataValueType2) < 0)
                    ArrayExtension.push(dataValueTypeList, new DataValueType[1]
                    {
            dataValueType2
                    });
            }
            return dataValueTypeList;
        }

        private void _createViews(ISankeyPlotDataModel plotData)
        {
            foreach (ISankeyFlowDataModel item in plotData._flows)
            {
                // A flow with no source produces no view at all.
                if (item._source == null)
                    continue;

                ISankeyXyNodeView sourceNode = _getOrCreateNode(_nodeViews, item._source);
                // A missing or NaN target makes the flow a drop-off attached to its source only,
                // adding nothing to the target list.
                if (item._target == null || _DataValueTypeUtility._isNaN(item._target))
                {
                    _SankeyDropOffView dropOffView = new _SankeyDropOffView(this, item, sourceNode, _dropOffPointStyleBuilder);

                    ArrayExtension.push(_flowViews, new _SankeyDropOffView[1] { dropOffView });
                    ArrayExtension.push(sourceNode._outcomes, new _SankeyDropOffView[1] { dropOffView });
                    _pushNoRepeat(sourceNode, _sourceNodes);
                }
                else
                {
                    ISankeyXyNodeView targetNode = _getOrCreateNode(_nodeViews, item._target);

                    _SankeyXyFlowView flowView = new _SankeyXyFlowView(this, item, sourceNode, targetNode, _sankeyFlowPointStyleBuilder);

                    // The same flow view is linked into the source's outcomes, the target's
                    // incomes and the plot's flat flow list.
                    ArrayExtension.push(sourceNode._outcomes, new _SankeyXyFlowView[1] { flowView });
                    ArrayExtension.push(targetNode._incomes, new _SankeyXyFlowView[1] { flowView });
                    ArrayExtension.push(_flowViews, new _SankeyXyFlowView[1] { flowView });

                    // A node in the middle of a chain, such as B in A→B and B→C, ends up in both
                    // lists.
                    _pushNoRepeat(sourceNode, _sourceNodes);
                    _pushNoRepeat(targetNode, _targetNodes);
                }
            }
            // Flows are added to _visualViews ahead of nodes, so any pass over that list meets
            // every flow before any node.
            ArrayExtension.push(_visualViews, ArrayExtension.toArray(ArrayExtension.asArray<IView>(_flowViews)));
            ArrayExtension.push(_visualViews, ArrayExtension.toArray(ArrayExtension.asArray<IView>(_nodeViews)));
        }

        /// <summary>
        /// Matches by value through the shared equality comparer, not by reference, and appends a
        /// new node on the first miss; each lookup scans the whole list.
        /// </summary>
        private ISankeyXyNodeView _getOrCreateNode(List<ISankeyXyNodeView> views, DataValueType nodeValue)
        {
            foreach (ISankeyXyNodeView node in views)
            {
                if (_DataValueTypeEqualityComparer._dataValueTypeEqualityComparer._equalsWith(node._value, nodeValue))
                    return node;
            }


            _SankeyXyNodeView nodeView1 = new _SankeyXyNodeView(this, nodeValue, _sankeyNodeStyleBuilder);

            ArrayExtension.push(views, new _SankeyXyNodeView[] { nodeView1 });
            return nodeView1;
        }

        /// <summary>
        /// Reference-based duplicate test that keeps each node once per list.
        /// </summary>
        private void _pushNoRepeat(ISankeyXyNodeView node, List<ISankeyXyNodeView> nodeList)
        {
            if (ArrayExtension.indexOf(nodeList, node) < 0)
                ArrayExtension.push(nodeList, new ISankeyXyNodeView[1] { node });
        }

        protected override void _prepareDataLabelOverlay()  //@Override
        {
            base._prepareDataLabelOverlay();
            ISankeyNodeLabelOverlayDefinition nodeLabelOverlayDefinition = _getSankeyPlotDefinition()._nodeLabelOverlayDefinition;

            // Without a node label overlay definition, no node label overlay view is added.
            if (nodeLabelOverlayDefinition != null)
                ArrayExtension.push(_getOverlayViews(), new _SankeyNodeLabelOverlayView<ISankeyXyPlotView>[1]
                {
            new _SankeyNodeLabelOverlayView<ISankeyXyPlotView>(this, nodeLabelOverlayDefinition, new _SankeyXyNodeLabelViewBuilder())
                });
        }
    }
}
