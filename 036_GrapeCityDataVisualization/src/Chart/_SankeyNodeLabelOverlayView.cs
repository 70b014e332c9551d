/*
 * Builds one label view for each Sankey node that has label text, lays the labels out, and draws
 * only those not flagged as overlapping. useData walks the owner plot's node views through
 * _addNodeLabelView, which fills _labelViews. _layoutContent lays out each stored view. _drawView
 * first lets _LabelOverlapChecker mark overlaps using the plot's overlappingLabels option, then
 * renders the rest. useData must run before layout and drawing, or there are no labels to handle.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyNodeLabelOverlayView<TPlotView> : _BaseOverlayView<TPlotView, ISankeyNodeLabelOverlayDefinition> where TPlotView : ISankeyPlotView
    {
        /// <summary>
        /// Filled only by useData, in the plot's node traversal order, which layout and drawing
        /// follow.
        /// </summary>
        private List<ISankeyNodeLabelView> _labelViews;
        private ISankeyNodeLabelViewBuilder _nodeLabelViewBuilder;
        private ISankeyNodeLabelTextBuilder _labelTextBuilder;

        /// <summary>
        /// Builds an instance of _SankeyNodeLabelOverlayView with the specified arguments.
        /// </summary>
        public _SankeyNodeLabelOverlayView(TPlotView plotView, ISankeyNodeLabelOverlayDefinition definition, ISankeyNodeLabelViewBuilder nodeLabelViewBuilder) : base(plotView, definition)
        {
            _nodeLabelViewBuilder = nodeLabelViewBuilder;
            _labelViews = new List<ISankeyNodeLabelView>();
            _labelTextBuilder = new _SankeyNodeLabelTextBuilder();
        }

        /// <summary>
        /// Label views are created in useData instead, so this hook does nothing.
        /// </summary>
        public override void _buildOverlayItemViews()
        {
        }

        private ISankeyPlotView _getSankeyPlotView()
        {
            // The cast holds because TPlotView is constrained to ISankeyPlotView and _ownerView is
            // the plot view given to the base.
            return (ISankeyPlotView)_ownerView;
        }

        public override void useData()
        {
            // No traverse context is needed, so null is passed as the parameter.
            _getSankeyPlotView()._traverseNodeView<ITraverseContext>(_addNodeLabelView, null);
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            foreach (var view in _labelViews)
            {
                view._layout(render, context);
            }
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            // Overlap flags must be set here before the render loop below reads them.
            _LabelOverlapChecker._checkOverlap(context, _labelViews, _getSankeyPlotView()._getSankeyPlotDefinition()._getNodeTextOption().overlappingLabels);

            foreach (var view in _labelViews)
            {
                if (!view._getOverlap())
                {
                    view._render(render, context);
                }
            }
        }

        public override IQueryInterface queryInterface(string name)
        {
            // Only "dataLabel" returns this overlay; any other name gives null.
            if (name == "dataLabel")
            {
                return this;
            }

            return null;
        }

        private void _addNodeLabelView(ISankeyNodeView nodeView, ITraverseContext param)
        {
            var labelText = _labelTextBuilder._buildNodeLabelText(nodeView, nodeView._textOption);
            // A null text means the node gets no label view at all.
            if (labelText != null)
            {
                _labelViews.push(_nodeLabelViewBuilder._buildNodeLabelView(nodeView, labelText, nodeView._textOption));
            }
        }
    }
}
