/*
 * Base for sankey plot views: it keeps a list of node views, a list of flow views and a combined
 * list of visual views, and routes plot-level work to them. Conditional formatting rules are built
 * from options and then sent, by rule type, to nodes or flows through the abstract traversal
 * methods, after which a finishing pass runs over both. Drawing sorts the visual list with the
 * plot definition's comparer and renders it in that order. Hit testing walks the same list from
 * its end, so the view drawn last answers first. The node and flow models are mapped from the view
 * lists each time they are read.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _SankeyPlotView<TOwnerView, TPlotDefinition, TNodeView, TFlowView> : _BasePlotView<TOwnerView, TPlotDefinition, ISankeyPlotDataModel, TFlowView>, ISankeyPlotView
        where TOwnerView : IPlotListLayoutView
        where TPlotDefinition : IPlotDefinition
        where TNodeView : ISankeyNodeView
        where TFlowView : ISankeyFlowView
    {
        protected readonly IPointStyleBuilder _sankeyFlowPointStyleBuilder;
        private List<TFlowView> _flowViews_1;
        private List<TNodeView> _nodeViews_1;
        /// <summary>
        /// Holds every view that is drawn and hit-tested; its order is rewritten by the sort in
        /// _draw.
        /// </summary>
        private List<IView> _visualViews_1;
        /// <summary>
        /// All three view lists start empty here; the style builders are created once and kept for
        /// the life of the view.
        /// </summary>
        public _SankeyPlotView(TOwnerView layoutView, TPlotDefinition definition, ISankeyPlotDataModel plotData) : base(layoutView, definition, plotData)
        {
            _visualViews = new List<IView>();
            _flowViews = new List<TFlowView>();
            _nodeViews = new List<TNodeView>();
            _sankeyFlowPointStyleBuilder = new _SankeyFlowPointStyleBuilder(false, null);
            _sankeyNodeStyleBuilder = new _SankeyNodeStyleBuilder(null);
        }
        public abstract ISankeyPlotDefinition _getSankeyPlotDefinition();
        public List<TFlowView> _flowViews
        {
            get {
                return this._flowViews_1;
            }
            private set {
                this._flowViews_1 = value;
            }
        }
        public List<TNodeView> _nodeViews
        {
            get {
                return this._nodeViews_1;
            }
            private set {
                this._nodeViews_1 = value;
            }
        }
        protected readonly ISankeyNodeStyleBuilder _sankeyNodeStyleBuilder;
        /// <summary>
        /// Rules of type "node" go to node views, and "node-link" or "flow" rules go to flow views;
        /// a rule of any other type is ignored by this override.
        /// </summary>
        protected override void _applyConditionFormattingRule(IConditionalFormattingRule rule)
        {
            if (rule._option.type == "node") {
                this._traverseNodeView<ITraverseContext>((a, b) => { a._applyConditionFormattingRule(rule); }, null);
            }
            else if ((rule._option.type == "node-link") || (rule._option.type == "flow")) {
                this._traverseFlowView<ITraverseContext>((a, b) => { a._applyConditionFormattingRule(rule); }, null);
            }
        }
        public abstract void _traverseNodeView<TContext>(ITraverseViewCallBack<ISankeyNodeView, TContext> callback, TContext context) where TContext : ITraverseContext;
        public abstract void _traverseFlowView<TContext>(ITraverseViewCallBack<ISankeyFlowView, TContext> callback, TContext context) where TContext : ITraverseContext;
        /// <summary>
        /// The finishing pass runs on node views first, then on flow views, once for each.
        /// </summary>
        protected override void _afterApplyConditionFormattingRules()
        {
            this._traverseNodeView<ITraverseContext>((a, b) => { a._afterApplyConditionFormattingRules(); }, null);
            this._traverseFlowView<ITraverseContext>((a, b) => { a._afterApplyConditionFormattingRules(); }, null);
        }
        /// <summary>
        /// Null options are skipped. The built-in builder collection is asked first, and only when
        /// it returns null does the option type pick a fallback: "point" and "point-label" become
        /// point-view rules, "node" becomes a node-view rule, and any other type yields no rule.
        /// For example, an option of type "flow" that no built-in builder handles is dropped.
        /// </summary>
        protected override List<IConditionalFormattingRule> _createConditionFormattingRules(List<IRuleOption> ruleOptions)
        {
            var rules = new List<IConditionalFormattingRule>();
            foreach (var ruleOption in ruleOptions) {
                if (ruleOption != null) {
                    var rule = _BuildInConditionalFormattingRuleBuilderCollection._defaultBuildInConditionalFormattingRuleBuilders()._conditionalFormattingRule(ruleOption, this._definition._plotConfigOption.plugins, this._definition._pluginCollection);
                    if (rule != null) {
                        rules.push(rule);
                    }
                    else if (((ruleOption.type == "point") || (ruleOption.type == "point-label"))) {
                        rules.push(new _ConditionalFormattingRule<IPointView>(ruleOption, this._definition._plotConfigOption.plugins, this._definition._pluginCollection));
                    }
                    else if (ruleOption.type == "node") {
                        rules.push(new _ConditionalFormattingRule<ISankeyNodeView>(ruleOption, this._definition._plotConfigOption.plugins, this._definition._pluginCollection));
                    }
                }
            }
            return rules;
        }
        public List<IView> _visualViews {
            get {
                return this._visualViews_1;
            }
            private set {
                this._visualViews_1 = value;
            }
        }
        /// <summary>
        /// Returns null when the plot is not on the requested z-level. Otherwise it scans backwards
        /// because _draw renders the list front to back, so the last entry sits on top and must win
        /// where views overlap.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (this._zLevel != currentZLevel) {
                return null;
            }
            for (var i = (this._visualViews.Count - 1); i >= 0; i -= 1) {
                var result = this._visualViews.get(i)._hitTest(point, currentZLevel, prediction);
                if (result != null) {
                    return result;
                }
            }
            return null;
        }
        /// <summary>
        /// Flows act as this plot's point views (see _getPointViews), so data-point tooltips use
        /// the flow tooltip option.
        /// </summary>
        public override IPlotConfigTooltipOption _dataPointTooltipOption()
        {
            return this._getSankeyPlotDefinition()._getFlowTooltipOption();
        }
        /// <summary>
        /// Only views that are both selected and visible are collected, nodes ahead of flows in the
        /// result.
        /// </summary>
        public override List<IAdornerSelectingView> _getAdornerSelectingViews()
        {
            var views = new List<IAdornerSelectingView>();
            foreach (var node in this._nodeViews) {
                if (node._isSelected() && node._isVisible()) {
                    views.push((IAdornerSelectingView)node);
                }
            }
            foreach (var flow in this._flowViews) {
                if (flow._isSelected() && flow._isVisible()) {
                    views.push((IAdornerSelectingView)flow);
                }
            }
            return views;
        }
        /// <summary>
        /// Gives node labels the Shift overlap mode only when the option still holds the enum's
        /// default value; with no text option, nothing changes.
        /// </summary>
        protected override void _prepareDataLabelOverlay()
        {
            var textOption = this._getSankeyPlotDefinition()._getNodeTextOption();
            if (textOption != null) {
                if (textOption.overlappingLabels == default(OverlappingLabels)) {
                    textOption.overlappingLabels = OverlappingLabels.Shift;
                }
            }
        }
        /// <summary>
        /// The sort is done in place on every draw, so the list order left behind matches the
        /// render order that _hitTest depends on.
        /// </summary>
        public override void _draw(IRender render, IRenderContext context)
        {
            this._visualViews.sort(this.compareViewOrder);
            foreach (var view in this._visualViews) {
                view._render(render, context);
            }
        }
        private double compareViewOrder(IView a, IView b)
        {
            return this._getSankeyPlotDefinition()._visualViewOrderComparer._compare(a, b);
        }
        /// <summary>
        /// Only node views are checked, so a plot where just a flow is selected returns false.
        /// </summary>
        public override bool _hasSelectedPointView()
        {
            foreach (var view in this._nodeViews) {
                if (view._isSelected()) {
                    return true;
                }
            }
            return false;
        }
        public override List<IPointView> _getPointViews()
        {
            return this._flowViews.asArray<IPointView>();
        }
        /// <summary>
        /// Each read maps the current node views to models, so the result follows the views as they
        /// are at that moment.
        /// </summary>
        public List<ISankeyNodeModel> nodes
        {
            get {
                return this._nodeViews.map(a => a._toSankeyNodeModel());
            }
        }
        public List<ISankeyFlowModel> flows
        {
            get {
                return this._flowViews.map(a => a._toSankeyFlowModel());
            }
        }
    }
}
