/*
 * Overlay item rule expressions differ from the generic _RuleExpression only in how paths are
 * bound: each path gets an _ExcelExpressionBinding. The builder is a lazily created shared
 * instance, and its _createRuleExpression override makes it produce this expression type.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _OverlayItemConditionalFormattingRuleExpression : _RuleExpression
    {
        public _OverlayItemConditionalFormattingRuleExpression(string expression, _Map<string, IRuleExpression> subRuleExpressions)
            : base(expression, subRuleExpressions)
        {
        }

        protected override IBinding<object> _createBinding(string path)
        {
            return new _ExcelExpressionBinding(path);
        }
    }

    public class _OverlayItemConditionalFormattingRuleExpressionBuilder : _RuleExpressionBuilder
    {
        private static _OverlayItemConditionalFormattingRuleExpressionBuilder _builder;
        /// <summary>
        /// Synchronized on the type, so concurrent first calls cannot create two builders.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _OverlayItemConditionalFormattingRuleExpressionBuilder _defaultBuilder()
        {
            if (_builder == null)
            {
                _builder = new _OverlayItemConditionalFormattingRuleExpressionBuilder();
            }

            return _builder;
        }


        protected override IRuleExpression _createRuleExpression(string expression, _Map<string, IRuleExpression> subRuleExpressions)
        {
            return new _OverlayItemConditionalFormattingRuleExpression(expression, subRuleExpressions);
        }
    }
}
