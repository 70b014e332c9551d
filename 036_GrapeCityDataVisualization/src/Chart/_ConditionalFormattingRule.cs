/*
 * Evaluates one conditional formatting rule against a view and, when its condition holds, applies
 * each of the rule's actions to a target view. The constructor builds an "easy" calculation engine
 * only when the rule has a non-empty condition and at least one action. _evaluate stores the view
 * as the current context, evaluates the condition through the engine and, on a true result, runs
 * _applyActions, which creates a target element action for each action option. The rule passes
 * itself to the engine as proxy, resolving identities into cached rule expressions evaluated
 * against the current context.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ConditionalFormattingRule<TView> : IConditionalFormattingRule, ICalculationEngineProxy where TView : IView
    {
        public _ConditionalFormattingRule(IRuleOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollction)
        {
            this._option = option;
            this._pluginOptions = pluginOptions;
            this._pluginCollection = pluginCollction;
            this._cacheExpression = new _Map<string, IExpression>();
            // Both checks matter: an empty condition or an empty action list leaves the engine
            // null, which turns _evaluate into a no-op.
            if (option.condition != null && option.condition.Length > 0 && option.actions != null && option.actions.Count > 0)
            {
                this.calculationEngine = _BuildInCalculationEngineBuilderCollection._defaultBuildInCalculationEngineBuilders()._calculationEngine("easy",
                    this,
                    pluginOptions,
                    pluginCollction
                    );
            }
            else
            {
                this.calculationEngine = null;
            }
        }

        private readonly List<IConfigPluginOption> _pluginOptions;
        private readonly PluginCollection _pluginCollection;
        private readonly ICalculationEngine calculationEngine;
        private TView context;
        protected readonly _Map<string, IExpression> _cacheExpression;

        /// <summary>
        /// Returns the view last passed to _evaluate; before the first evaluation with an engine it
        /// is the default value of TView.
        /// </summary>
        protected TView _current()
        {
            return this.context;
        }

        public void _applyActions()
        {
            foreach (IRuleActionOption action in this._option.actions)
            {
                var actionTarget = this._findActionTarget(action);
                // Targets resolved to null are skipped, and a new action object is created for
                // each action every time the actions are applied.
                if (actionTarget != null)
                    this._createTargetElementAction(action, _pluginOptions, _pluginCollection)._apply(actionTarget);
            }
        }

        /// <summary>
        /// Subclasses may override this to redirect an action to another view; by default the
        /// action acts on the evaluated context.
        /// </summary>
        protected virtual TView _findActionTarget(IRuleActionOption option)
        {
            return this._current();
        }

        protected virtual ITargetElementAction<TView> _createTargetElementAction(IRuleActionOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollction)
        {
            return new _TargetElementAction<TView>(option, pluginOptions, pluginCollction);
        }

        protected virtual IExpression? _createExpression(string identity)
        {
            // Expressions are cached per identity string, so repeated lookups of the same identity
            // reuse one built expression.
            IExpression? expression = this._cacheExpression._get(identity);
            if (expression != null)
                return expression;
            expression = _RuleExpressionBuilder._defaultBuilder()
                .build(identity);
            this._cacheExpression._set(identity, expression);
            return expression!;
        }
        protected object? _getExpressionValue(IExpression? expression)
        {
            // Only rule expressions yield a value, evaluated against the current context; other
            // expression kinds give null.
            if (expression is IRuleExpression condition)
                return condition._evaluate(_current());
            return null;
        }

        public IRuleOption _option
        {
            get;
            private set;
        }

        public void _evaluate(IView context)
        {
            if (this.calculationEngine != null)
            {
                // The context must be set before the engine runs, because identity values resolve
                // through _current().
                this.context = (TView)context;

                object? condition = this.calculationEngine.evaluate("RULE_CONDITION", this._option.condition);

                // A non-null condition result is cast to bool, so the engine must return a boolean
                // here.
                if (condition != null && (bool)condition)
                    this._applyActions();
            }
        }

        /// <summary>
        /// Part of the proxy contract: an identity counts as known when the builder produces an
        /// expression for it.
        /// </summary>
        public bool isIdentityExpression(string expression)
        {
            return _createExpression(expression) != null;
        }

        public object? getIdentityValue(string identity)
        {
            var expression = _createExpression(identity);
            if (expression != null)
                return _getExpressionValue(expression);
            return null;
        }
    }
}
