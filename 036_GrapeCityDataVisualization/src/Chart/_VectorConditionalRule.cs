/*
 * Checks a condition string against a point view. The string is split into sub-conditions once, at
 * construction. A "simple" calculation engine checks each sub-condition, with this rule acting as
 * the engine's proxy. `evaluate` stores the view first, then tests the conditions in order and
 * stops at the first failure. Identities are turned into values through cached expressions and
 * bindings, looked up first on the point's item and then on the view itself. Both caches grow with
 * each distinct identity and are never cleared.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// a "and" boolcollection of conditions, each condition combined by "=" or "!="
    /// </summary>
    public class _VectorConditionalRule : ICalculationEngineProxy
    {
        private readonly ICalculationEngine? _calculationEngine;

        private readonly System.Collections.Generic.List<string> _conditions;

        //_Map{string, _Expression}
        private readonly _Map<string, IExpression> _idMap;
        //_Map{string, IBinding}
        private readonly _Map<string, IBinding<object>> _pathMap;

        private IPointView? _view;

        public _VectorConditionalRule(string condition, PluginCollection? pluginCollection = null)
        {
            var options = new List<IConfigPluginOption>();
            // `parseCondition` returns null for text not wrapped in braces; the null-forgiving
            // operator lets that null through, and `evaluate` then returns false.
            this._conditions = parseCondition(condition)!;
            // The engine receives this rule as its proxy and an empty option list, so identity
            // lookups made during engine evaluation come back through `getIdentityValue`.
            this._calculationEngine = _BuildInCalculationEngineBuilderCollection._defaultBuildInCalculationEngineBuilders()._calculationEngine("simple", this, options, pluginCollection);
            this._idMap = new _Map<string, IExpression>();
            this._pathMap = new _Map<string, IBinding<object>>();
        }

        protected IPointView? _current() => this._view;

        protected IBinding<object> _createBinding(string path)
        {
            IBinding<object> binding = new _AnyValueBinding(path);
            return binding;
        }

        /// <summary>
        /// Returns the cached binding for a path, or creates one and caches it, so repeated lookups
        /// of the same identity reuse one binding.
        /// </summary>
        protected IBinding<object> _getBinding(string path)
        {
            var binding = this._pathMap._get(path);
            if (binding != null)
            {
                return binding;
            }

            binding = this._createBinding(path);
            this._pathMap._set(path, binding);
            return binding;
        }

        /// <summary>
        /// Never returns null: it returns either the cached expression or a newly created and
        /// cached one, so `isIdentityExpression` is true for any string.
        /// </summary>
        protected IExpression _createExpression(string identity)
        {
            var identity1 = this._idMap._get(identity);
            if (identity1 != null)
            {
                return identity1;
            }

            identity1 = new _Expression(identity);
            this._idMap._set(identity, identity1);
            return identity1;
        }

        protected object? _getExpressionValue(IExpression expression)
        {
            return this.getValueByIdentity(expression._expression);
        }

        #region ICalculationEngineProxy

        /// <summary>
        /// Everytime calling this method,the _VectorConditionalRule's item! value will be changed.
        /// Therefore,the result of getIdentityValue is changed too.
        /// </summary>
        public bool evaluate(IPointView context)
        {
            if (this._calculationEngine == null)
            {
                return false;
            }

            if (this._conditions == null)
            {
                return false;
            }

            // Starts as true, so an empty condition list (from an empty input string) evaluates to
            // true.
            bool result = true;

            // Must be set before the loop because identity lookups read the current view; it stays
            // set after the method returns.
            this._view = context;
            foreach (var expression in this._conditions)
            {
                if (!result)
                {
                    break;
                }

                // Only conditions whose own text resolves to no value are sent to the engine; the
                // rest leave the result unchanged.
                if (getIdentityValue(expression) == null)
                {
                    // The condition text is passed as the engine's second argument; a null or
                    // false result fails the whole rule.
                    var e = _calculationEngine.evaluate("eq(A,B)", expression);
                    if (e == null || !(bool)e)
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// example:  "{id1!=a}" = "$"
        /// </summary>
        private System.Collections.Generic.List<string>? parseCondition(string condition)
        {
            //simple version
            var result = new System.Collections.Generic.List<string>();

            if (condition.Length == 0)
            {
                return result;
            }

            var cdt = condition.trim();
            if (cdt.charAt(0) == "{" && cdt.charAt(cdt.Length - 1) == "}")
            {
                // The text gets an extra pair of braces before splitting on "||": "{a=1}||{b=2}"
                // becomes "{{a=1}||{b=2}}", which splits into "{{a=1}" and "{b=2}}".
                var ss = ("{" + cdt + "}").split("||");
                foreach (var s in ss)
                {
                    var ts = s.trim();
                    if (ts != null)
                    {
                        if (ts != "")
                        {
                            // The untrimmed piece is stored; pieces that are only whitespace are
                            // dropped.
                            result.push(s);
                        }
                    }
                }
                return result;
            }
            return null;
        }

        private object? getValueByIdentity(string identity)
        {
            var view = this._current();

            try
            {
                var binding = this._getBinding(identity);

                // The value is read from the point's item first and falls back to the view when
                // that gives null. Any exception, including one caused by a missing view, is
                // swallowed and produces null.
                object? bindingValue = binding._getValue(view!.item);
                if (bindingValue == null)
                {
                    bindingValue = binding._getValue(view);
                }
                return bindingValue;
            }
            catch
            {

            }

            return null;
        }

        public bool isIdentityExpression(string expression)
        {
            return this._createExpression(expression) != null;
        }

        /// <summary>
        /// The value of {input}'s 'identity' expression.
        /// 
        /// This method will be called by _VectorConditionalRule, every time evaluating the input identity.
        /// </summary>
        public object? getIdentityValue(string identity)
        {
            // Resolves the identity to a cached expression, then reads its value from the current
            // view through the binding for that same text.
            var exp = this._createExpression(identity);
            if (exp != null)
            {
                return this._getExpressionValue(exp);
            }
            return null;
        }

        #endregion
    }
}
