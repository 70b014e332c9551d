/*
 * Validates raw coordinate text and wraps it in an expression object, with a shared default
 * instance for callers. Whitespace is removed first. The text must then be a braced or bare center
 * keyword, a braced or bare number pair, or a formula starting with =. Anything else, and null
 * input, yields null.
 */
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart{
    public class _CoordinateValueExpressionBuilder {
        public static readonly _CoordinateValueExpressionBuilder _defaultBuilder = new _CoordinateValueExpressionBuilder();
        public ICoordinateValueExpression _build(string expression)
        {
            if((expression) == (null))
            {
                return null;
            }

            string __coordinateValueExpressionBuilder__expression = StringExtension.replace(expression,new RegExp(@"\s+", "g") ,"");

            // Numbers allow a sign and a fraction but need digits after a decimal point and take
            // no exponent, so "{ 1, -2.5 }" is kept as "{1,-2.5}" while "1.,2" is rejected.
            var __coordinateValueExpressionBuilder_coordinatePattern = new RegExp(@"^(\{(center\b|[+-]?\d+(\.\d+)?,[+-]?\d+(\.\d+)?)\}|=.+|(center\b|[+-]?\d+(\.\d+)?,[+-]?\d+(\.\d+)?))$","");

            if((__coordinateValueExpressionBuilder_coordinatePattern.test(__coordinateValueExpressionBuilder__expression)) == (true))
            {
                return new _CoordinateValueExpression(__coordinateValueExpressionBuilder__expression);
            }
            return null;
        }
    }
}
