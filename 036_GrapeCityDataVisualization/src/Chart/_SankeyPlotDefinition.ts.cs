/*
 * Builds the Sankey plot definition. The constructor resolves the Sankey config and derives
 * separate node and flow palette providers, value-color providers and color iterators from the
 * node and flow palettes. It then picks the node text option and the node and flow tooltip options
 * by scope, and builds the node label overlay. The node and flow accessors fall back to the base
 * plot's shared provider or iterator when no scope-specific one exists. Views are ordered by a
 * chained comparer: the hover policy's comparer first, then a Sankey default.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// All state here is set once in the constructor and afterwards only read through the
    /// accessors, because every setter is private.
    /// </summary>
    public abstract class _SankeyPlotDefinition<TLayoutDefinition> : _BasePlotDefinition<TLayoutDefinition, ISankeyEncodingsDefinition>, ISankeyPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        private readonly GrapeCity.DataVisualization.Options.ISankeyPlotConfigOption _sankeyPlotConfigOption;
        /// <summary>
        /// Null when the config has no node section; _nodePaletteColorProvider then falls back to
        /// the base _paletteColorProvider.
        /// </summary>
        private IPaletteColorProvider _nodeScopePaletteColorProvider;
        private IPaletteColorProvider _flowScopePaletteColorProvider;
        /// <summary>
        /// Built from the matching scope provider; _nodeColorIterator and _flowColorIterator fall
        /// back to the base colorIterator() when these are null.
        /// </summary>
        private IColorIterator _nodeScopeColorIterator;
        private IColorIterator _flowScopeColorIterator;
        private ISankeyNodeLabelOverlayDefinitionBuilder _sankeyNodeLabelOverlayDefinitionBuilder;
        private GrapeCity.DataVisualization.Options.IPlotConfigTextOption _nodePlotConfgTextOption;
        private GrapeCity.DataVisualization.Options.IPlotConfigTooltipOption _nodePlotConfigTooltipOption;
        private GrapeCity.DataVisualization.Options.IPlotConfigTooltipOption _flowPlotConfigTooltipOption;
        private ISankeyNodeLabelOverlayDefinition __nodeLabelOverlayDefinition;
        public IComparer<IView> _visualViewOrderComparer
        {
            get { return this.__visualViewOrderComparer; }
            private set { this.__visualViewOrderComparer = value; }
        }
        private IComparer<IView> __visualViewOrderComparer;
        public ISankeyNodeLabelOverlayDefinition _nodeLabelOverlayDefinition
        {
            get { return this.__nodeLabelOverlayDefinition; }
            private set { this.__nodeLabelOverlayDefinition = value; }
        }
        private IValueColorProvider __nodeValueColorProvider;
        /// <summary>
        /// Equals the base _valueColorProvider when the config has no node section; otherwise it is
        /// derived from that provider and the node palette.
        /// </summary>
        public IValueColorProvider _nodeValueColorProvider
        {
            get { return this.__nodeValueColorProvider; }
            private set { this.__nodeValueColorProvider = value; }
        }
        private IValueColorProvider __flowValueColorProvider;
        public IValueColorProvider _flowValueColorProvider
        {
            get { return this.__flowValueColorProvider; }
            private set { this.__flowValueColorProvider = value; }
        }


        /// <summary>
        /// The steps run in order: the config is resolved first because every later step reads
        /// _sankeyPlotConfigOption, the node text option is found before it is handed to the
        /// overlay builder, and the view comparer is created last because it receives this
        /// definition.
        /// </summary>
        public _SankeyPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, GrapeCity.DataVisualization.Options.IPlotOption option, IPlotViewBuilder plotViewBuilder, IPlotDataBuilder plotDataBuilder) : base(layoutDefinition, schema, option, plotViewBuilder, plotDataBuilder, new _SankeyEncodingsDefinitionBuilder(null), null, null)
        {
            this._sankeyPlotConfigOption = this._tryGetPlotConfigOption(option.config);
            this._nodeScopePaletteColorProvider = this._sankeyPlotConfigOption.node == null ? null : this._createPaletteColorProvider(this._sankeyPlotConfigOption.node.palette);
            this._nodeValueColorProvider = this._sankeyPlotConfigOption.node == null ? this._valueColorProvider : this._createValueColorProvider(this._valueColorProvider, this._sankeyPlotConfigOption.node.palette);
            // The flow section is read without a null check, so the resolved config must supply
            // one.
            this._flowScopePaletteColorProvider = this._createPaletteColorProvider(this._sankeyPlotConfigOption.flow.palette);
            this._flowValueColorProvider = this._createValueColorProvider(this._valueColorProvider, this._sankeyPlotConfigOption.flow.palette);
            this._nodeScopeColorIterator = this._createColorIterator(this._nodeScopePaletteColorProvider);
            this._flowScopeColorIterator = this._createColorIterator(this._flowScopePaletteColorProvider);
            this._sankeyNodeLabelOverlayDefinitionBuilder = new _SankeyNodeLabelOverlayDefinitionBuilder();
            this._nodePlotConfgTextOption = this._getPlotConfigTextOption(option);
            // The overlay is built once here from this definition and the node text option, then
            // cached in _nodeLabelOverlayDefinition.
            this._nodeLabelOverlayDefinition = this._sankeyNodeLabelOverlayDefinitionBuilder._buildNodeLabelOverlayDefinition(this, this._nodePlotConfgTextOption);
            this._nodePlotConfigTooltipOption = this._getNodePlotConfigTooltipOption(option);
            this._flowPlotConfigTooltipOption = this._getFlowPlotConfigTooltipOption(option);
            this._visualViewOrderComparer = new SankeyVisualViewOrderComparer(this);
        }

        protected override ISankeyEncodingsDefinition _createEmptyEncodingsDefinition()
        {
            // Passes null for the scalar encodings and new empty lists for the detail, value and
            // both aggregate-field collections, so those collections start empty rather than null.
            return new _SankeyEncodingsDefinition(null, new List<IDetailEncodingDefinition>(), new List<IValueEncodingDefinition>(), null, null, null, null, null, new List<IAggregateFieldEncodingDefinition>(), new List<IAggregateFieldEncodingDefinition>());
        }

        /// <summary>
        /// Returns the config unchanged when it already implements ISankeyPlotConfigOption;
        /// otherwise wraps its option() value in a new _SankeyPlotConfigOption, carrying
        /// _strictMode when the config implements IOptionStrictMode and null otherwise.
        /// </summary>
        private ISankeyPlotConfigOption _tryGetPlotConfigOption(IPlotConfigOption planConfigOption)
        {
            if (planConfigOption is ISankeyPlotConfigOption)
            {
                return planConfigOption as ISankeyPlotConfigOption;
            }
            var strictMode = (planConfigOption as IOptionStrictMode)?._strictMode;
            var option = planConfigOption.option();
            return option != null ? new _SankeyPlotConfigOption(planConfigOption.option(), strictMode) : new _SankeyPlotConfigOption(null, strictMode);
        }

        /// <summary>
        /// Returns the first entry in the config's text list scoped "node", or null when none
        /// matches.
        /// </summary>
        private IPlotConfigTextOption _getPlotConfigTextOption(IPlotOption option)
        {
            foreach (var config in _sankeyPlotConfigOption.text)
            {
                if (config.scope == "node")
                {
                    return config;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first tooltip entry scoped "node", or null; unlike the flow lookup, an entry
        /// without a scope does not match.
        /// </summary>
        private IPlotConfigTooltipOption _getNodePlotConfigTooltipOption(IPlotOption option)
        {
            foreach (var config in _sankeyPlotConfigOption.tooltip)
            {
                if (config.scope == "node")
                {
                    return config;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first tooltip entry scoped "flow" or having no scope, so an unscoped tooltip
        /// applies to flows; with entries [node, null], the second is chosen.
        /// </summary>
        private IPlotConfigTooltipOption _getFlowPlotConfigTooltipOption(IPlotOption option)
        {
            foreach (var config in _sankeyPlotConfigOption.tooltip)
            {
                if (config.scope == "flow" || config.scope == null)
                {
                    return config;
                }
            }
            return null;
        }

        /// <summary>
        /// Prefers the node-scoped iterator, then the base colorIterator(), and returns null only
        /// when both are null.
        /// </summary>
        public IColorIterator _nodeColorIterator()
        {
            var scopeColorIterator = _nodeScopeColorIterator;
            if (scopeColorIterator != null)
            {
                return scopeColorIterator;
            }
            var defaultIterator = colorIterator();
            if (defaultIterator != null)
            {
                return defaultIterator;
            }
            return null;
        }

        public IColorIterator _flowColorIterator()
        {
            var scopeColorIterator = _flowScopeColorIterator;
            if (scopeColorIterator != null)
            {
                return scopeColorIterator;
            }
            var defaultIterator = colorIterator();
            if (defaultIterator != null)
            {
                return defaultIterator;
            }
            return null;
        }

        /// <summary>
        /// Returns the node-scoped provider when one was created, else the base
        /// _paletteColorProvider; _flowPaletteColorProvider below mirrors this for flows.
        /// </summary>
        public IPaletteColorProvider _nodePaletteColorProvider
        {
            get
            {
                var nodePaletteColorProvider = _nodeScopePaletteColorProvider;
                if (nodePaletteColorProvider != null)
                {
                    return nodePaletteColorProvider;
                }

                return _paletteColorProvider;
            }
        }

        public IPaletteColorProvider _flowPaletteColorProvider
        {
            get
            {
                var flowPaletteColorProvider = _flowScopePaletteColorProvider;
                if (flowPaletteColorProvider != null)
                {
                    return flowPaletteColorProvider;
                }

                return _paletteColorProvider;
            }
        }

        public GrapeCity.DataVisualization.Options.IPlotConfigTextOption _getNodeTextOption()
        {
            return _nodePlotConfgTextOption;
        }

        public GrapeCity.DataVisualization.Options.IPlotConfigTooltipOption _getNodeTooltipOption()
        {
            return _nodePlotConfigTooltipOption;
        }

        public GrapeCity.DataVisualization.Options.IPlotConfigTooltipOption _getFlowTooltipOption()
        {
            return _flowPlotConfigTooltipOption;
        }

        public GrapeCity.DataVisualization.Options.ISankeyPlotConfigOption _getSankeyPlotConfigOption()
        {
            return _sankeyPlotConfigOption;
        }

        public override string _getDataModelType()
        {
            return "sankey";
        }
    }

    /// <summary>
    /// Chains comparers so that later ones only break ties left by earlier ones.
    /// </summary>
    internal class SankeyVisualViewOrderComparer : IComparer<IView>
    {
        private readonly List<IComparer<IView>> comparers;

        /// <summary>
        /// The hover policy's comparer goes first when present, and the default Sankey comparer is
        /// always appended, so the list is never empty.
        /// </summary>
        public SankeyVisualViewOrderComparer(ISankeyPlotDefinition planDef)
        {
            comparers = new List<IComparer<IView>>();

            var selectionComparer = planDef._hoverBehaviorPolicy._visualViewOrderComparer;
            if (selectionComparer != null)
            {
                comparers.push(selectionComparer);
            }

            comparers.push(new SankeyDefaultViewOrderComparer());
        }

        /// <summary>
        /// Stops at the first nonzero difference: if the hover comparer gives 0 and the default
        /// gives -3, the result is -3; the result is 0 only when every comparer ties.
        /// </summary>
        public double _compare(IView a, IView b)
        {
            double diff = default;
            foreach (var comparer in comparers)
            {
                diff = comparer._compare(a, b);
                if (diff == 0)
                {
                    continue;
                }

                break;
            }
            return diff;
        }
    }

    internal class SankeyDefaultViewOrderComparer : IComparer<IView>
    {
        public double _compare(IView a, IView b)
        {
            int diff = 0;
            diff = _isSelected(a, b);
            if (diff != 0)
            {
                return diff;
            }
            diff = _isSankey(a, b);
            return diff;
        }

        /// <summary>
        /// Returns 1 when only a is selected and -1 when only b is, so in an ascending sort
        /// selected views come after unselected ones; both or neither selected gives 0.
        /// </summary>
        private int _isSelected(IView a, IView b)
        {
            if (_isSelect(a))
            {
                return _isSelect(b) ? 0 : 1;
            }
            if (_isSelect(b)) return -1;
            return 0;
        }

        /// <summary>
        /// A view that does not implement ISelectingView counts as unselected.
        /// </summary>
        private bool _isSelect(IView a)
        {
            if (a is ISelectingView)
            {
                return (a as ISelectingView)._isSelected();
            }
            return false;
        }

        /// <summary>
        /// Two nodes, or two flows, compare by the difference of their _getIndex values (indices 5
        /// and 2 give 3). Otherwise a node sorts after any other view (1), and every remaining
        /// pairing returns -1, including a flow against a node.
        /// </summary>
        private int _isSankey(IView a, IView b)
        {
            if (a is ISankeyNodeView)
            {
                if (b is ISankeyNodeView)
                {
                    return (a as ISankeyNodeView)._getIndex() - (b as ISankeyNodeView)._getIndex();
                }
            }

            // Flows are compared by index only when both views are IPointView and ISankeyFlowView.
            if (a is IPointView)
            {
                if (a is ISankeyFlowView)
                {
                    if (b is IPointView)
                    {
                        if (b is ISankeyFlowView)
                        {
                            return (a as ISankeyFlowView)._getIndex() - (b as ISankeyFlowView)._getIndex();
                        }
                    }
                }
            }

            if (a is ISankeyNodeView)
            {
                return 1;
            }
            return -1;
        }
    }
}
