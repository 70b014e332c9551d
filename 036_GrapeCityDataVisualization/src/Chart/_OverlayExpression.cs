/*
 * Recognises Excel-style formula text, which must start with = and have at least one more
 * character, and wraps the part after the = as a syntax expression. _from returns null for null or
 * non-formula input, so callers check that result or call _isExcelExpression first. The
 * constructor is protected, leaving _from as the public way to create instances.
 */
namespace GrapeCity.DataVisualization.Chart{
    public partial class _OverlayExpression : ISyntaxExpression {
        private readonly string _expression;
        public static _OverlayExpression _from (string expression) {


            if((expression) == (null))
            {
                return null;
            }

            if(_isExcelExpression(expression))
            {
                // Only the leading = is dropped, e.g. "=SUM(A1)" becomes "SUM(A1)".
                return new _OverlayExpression(GrapeCity.DataVisualization.TypeScript.StringExtension.substring(expression,1));
            }return null;
        }
        public static bool _isExcelExpression (string expression) {


            if((expression) == (null))
            {
                return false;
            }

            string __overlayExpression_expression = expression;

            // The \r\n alternative lets the formula span line breaks, which . alone would not
            // match; a lone "=" fails.
            var __overlayExpression_excelExpressionPattern = new GrapeCity.DataVisualization.TypeScript.RegExp(@"^=(.|[\r\n])+$", "");

            return __overlayExpression_excelExpressionPattern.test(__overlayExpression_expression);
        }
        public string syntaxExpression {
            get { return this._expression; }
        }
        protected _OverlayExpression(string expression)
        {
            _expression = expression;
        }
    }
}
