/*
 * Applies conditional formatting to overlay item views. For each rule action, the rule creates a
 * _OverlayItemTargetElementAction that holds the current view's IModelProxy, or a plain
 * _TargetElementAction when there is no current view. Assignments with an itemDefaults path go
 * through a binding, and all other assignments are pushed to the proxy by name. Expressions come
 * from the overlay-item expression builder and are cached by identity string, so the builder runs
 * at most once per identity for each rule.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _OverlayItemTargetElementAction : _TargetElementAction<IOverlayItemView>
    {
        /// <summary>
        /// Obtained through queryInterface and may be null, in which case _set silently drops every
        /// value.
        /// </summary>
        private readonly IModelProxy proxy;

        public _OverlayItemTargetElementAction(IRuleActionOption option, IModelProxy proxy, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollction)
            : base(option, pluginOptions, pluginCollction)
        {
            this.proxy = proxy;
        }

        private void _set(string name, object value)
        {
            if (proxy != null)
            {
                proxy.set(name, value);
            }
        }

        protected override void _assign(IOverlayItemView target, string name, object value)
        {
            // Example: "itemDefaults.color" splits into ["itemDefaults","color"]. The first part
            // is rewritten, giving "itemDefaultsChanged.color", and the value is assigned through
            // that binding instead of the proxy.
            var propArr = name.split("."); 
            if (propArr[0] == "itemDefaults")
            {
                propArr[0] = "itemDefaultsChanged";
                _getBinding(propArr.join("."))._setValue(target, value);
                return;
            }

            // For tooltip, the value goes through _parseColorValue. Only an ICssColor result is
            // forwarded, as its color string, and any other result is dropped.
            if (name == "tooltip")
            {
                var v = _parseColorValue(value);
                if (v is ICssColor)
                {
                    var cssColor = (v as ICssColor);
                    _set(name, cssColor.color);
                }

                return;
            }

            _set(name, value);
        }
    }

    public class _OverlayItemConditionalFormattingRule : _ConditionalFormattingRule<IOverlayItemView>
    {
        public const string _conditionalFormattingRuleType = "OverlayItem";

        public _OverlayItemConditionalFormattingRule(IRuleOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
            : base(option, pluginOptions, pluginCollection)
        {
        }

        protected override ITargetElementAction<IOverlayItemView> _createTargetElementAction(IRuleActionOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollction)
        {
            // With no current view there is no proxy to query, so the generic action is used
            // instead.
            var current = _current();
            if (current != null)
            {
                return new _OverlayItemTargetElementAction(option, current.queryInterface("IModelProxy") as IModelProxy, pluginOptions, pluginCollction);
            }

            return new _TargetElementAction<IOverlayItemView>(option, pluginOptions, pluginCollction);
        }

        protected override IExpression _createExpression(string identity)
        {
            // A cache hit returns the stored expression without rebuilding it.
            var expression = this._cacheExpression._get(identity);
            if (expression != null)
            {
                return expression;
            }

            expression = _OverlayItemConditionalFormattingRuleExpressionBuilder._defaultBuilder().build(identity);

            this._cacheExpression._set(identity, expression);
            return expression;
        }
    }
}
