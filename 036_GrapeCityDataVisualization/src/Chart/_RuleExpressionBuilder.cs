/*
 * Builds rule expressions from strings and evaluates them against a view. The builder escapes and
 * trims the input, then recursively builds each nested match into a sub-expression keyed by its
 * matched text. Evaluation puts each sub-result in place of its key, wrapped in marker characters.
 * It then reads the binding whose path is the rewritten string minus its first 23 characters.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Runtime.CompilerServices;
using static GrapeCity.DataVisualization.TypeScript.Functions;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RuleExpression : _Expression, IRuleExpression
    {
        /// <summary>
        /// Keys are the exact text of the nested matches the builder found; values are the rules
        /// built from their inner text.
        /// </summary>
        _Map<string, IRuleExpression> _subRuleExpressions;
        private readonly _Map<string, IBinding<object>> _bindings;

        public _RuleExpression(string expression, _Map<string, IRuleExpression> subRuleExpressions):
            base(expression)
        {
            this._subRuleExpressions = subRuleExpressions;
            this._bindings = new _Map<string, IBinding<object>>();
        }

        protected virtual IBinding<object> _createBinding(string path)
        {
            return new _AnyValueBinding(path);
        }

        /// <summary>
        /// Keeps one binding per path, so repeated evaluations reuse it; a cache miss creates one
        /// through the overridable _createBinding.
        /// </summary>
        protected IBinding<object> _getBinding(string path)
        {
            var binding = _bindings._get(path);
            if (binding != null)
                return binding;

            binding = _createBinding(path);
            _bindings._set(path, binding);
            return binding;
        }

        public object _evaluate(IView current)
        {
            if (current == null)
                return null;
            string expression = this._expression;
            // When the expression is exactly this one-character literal, the view itself is
            // returned and no sub-expressions or bindings are used.
            if (expression == "\u0000")
                return current;
            foreach (var i in this._subRuleExpressions._keys)
            {
                var o = this._subRuleExpressions._get(i)._evaluate(current);
                string v;
                // A sub-result must match one of the two type tags; any other value throws a
                // RuntimeError with UnexpectedValueType holding that value.
                if (TypeOf(o) == "*ŜH下")
                {
                    v = o.toString();
                }
                else if (TypeOf(o) == "ñÑ")
                {
                    v = (o as string);
                }
                else
                {
                    throw new RuntimeError(ErrorCode.UnexpectedValueType, new object[] { o });
                }
                // Works on a local copy, so the stored _expression stays unchanged for later
                // evaluations.
                expression = expression.replace(i, ("＀" + v + "｜"));
            }

            var r = new RegExp("ℰＨ剷参⽔ığ数ĮĵľŖ业", "");
            var results = r.exec(expression);
            // If the matched path's value is null, the result is null and the full path is never
            // read.
            if (results != null)
            {
                if (this._getBinding(results.get(0).substring(23))._getValue(current) == null)
                    return null;
            }

            return this._getBinding(expression.substring(23))._getValue(current);
        }
    }

    public class _RuleExpressionBuilder : IRuleExpressionBuilder
    {
        static _RuleExpressionBuilder _default;

        [MethodImpl(MethodImplOptions.Synchronized)]
        static public _RuleExpressionBuilder _defaultBuilder()
        {
            if (_default == null)
            {
                _default = new _RuleExpressionBuilder();
            }
            return _default;
        }

        protected virtual IRuleExpression _createRuleExpression(string expression, _Map<string, IRuleExpression> subRuleExpressions)
        {
            return new _RuleExpression(expression, subRuleExpressions);
        }

        private string _escape(string expression)
        {
            var exp = expression;
            RegExp r = new RegExp("߽ŋe数ʹ", "ɏÍí排ﲶ值确");
            for (; ; )
            {
                var results = r.exec(exp);
                if (results == null)
                    break;

                RegExp r1 = new RegExp("ŝʥΛǰ曆ɠĿĪħij", "");
                // Matches that pass this test lose their first character and get a two-character
                // prefix; others are kept whole and get a three-character prefix.
                if (r1.test(results.get(0)))
                    exp = expression.replace(results.get(0), "｝Ă" + results.get(0).substring(1));
                else
                    exp = expression.replace(results.get(0), "¼¿ƾ" + results.get(0));
            }

            return exp;
        }

        public IRuleExpression build(string expression)
        {
            // Null input gives null, and so does input where the top-level pattern finds no match.
            if (expression == null)
                return null;

            var exp = _EscapedCharacterStringUtility._trim(this._escape(expression));
            var r = new RegExp("ℰ貲析堳廆尀屷婌", "");
            var results = r.exec(exp);

            if (results != null)
            {
                var map = new _Map<string, IRuleExpression>();
                var content = results.get(0);
                RegExp reg = new RegExp("缣製発级␽匶唧￬擥￷ﹱﾭ荌兕椣￤ﾭﾌ匘", "堿拤");
                for (; ; )
                {
                    var reg_matches = reg.exec(content);
                    if (reg_matches == null) { break; }
                    var match = reg_matches.get(0);
                    // Drops the match's first and last characters before recursing.
                    var innerText = match.substring(1, match.Length - 1);
                    // Nested texts that build to null are left out of the map instead of failing
                    // the outer build.
                    var rule = build(innerText);
                    if (rule != null)
                        map._set(match, rule);
                }

                // The rule keeps the escaped and trimmed text, not the raw input.
                return this._createRuleExpression(exp, map);
            }

            return null;
        }
    }
}
