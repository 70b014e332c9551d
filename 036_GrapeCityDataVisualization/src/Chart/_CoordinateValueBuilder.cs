/*
 * Turns a coordinate expression's text into a coordinate value by matching it against a pattern
 * for a braced center marker or a braced signed number pair. The builder keeps the expression
 * given at construction, and each _build call parses its text again. Null comes back when there is
 * no expression or the text does not match.
 */
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart{
    public class _CoordinateValueBuilder
    {
        private readonly ICoordinateValueExpression _expression;
        public _CoordinateValueBuilder(ICoordinateValueExpression expression)
        {
            this._expression=expression;
        }
        public ICoordinateValue _build()
        {
            if((this._expression) != (null))
            {
                string __coordinateValueBuilder___expression = this._expression._expression;

                // Whitespace is allowed around every part, but the braces are required, so bare
                // forms such as 1,2 or formulas starting with = fail to match and give null.
                dynamic __coordinateValueBuilder_coordinatePattern = new RegExp(@"^\s*\{\s*(center)?\s*(?:([-+]?(?:\d+\.?\d*|(?:(?:\d+)?(?:\.\d+)?\ee[-+]?\d+)?|\.(?:\d+\ee[-+]?\d+|\d+(?:\.\d+)?)\ee[-+]?\d+))\s*,\s*([-+]?(?:\d+\.?\d*|(?:(?:\d+)?(?:\.\d+)?\ee[-+]?\d+)?|\.(?:\d+\ee[-+]?\d+|\d+(?:\.\d+)?)\ee[-+]?\d+)))?\s*\}\s*$","");

                RegExpArray __coordinateValueBuilder_coordinateMatch = __coordinateValueBuilder_coordinatePattern.exec(__coordinateValueBuilder___expression);

                if((__coordinateValueBuilder_coordinateMatch) != (null))
                {
                    // Group 1 is set only when the center keyword appears, and it takes precedence
                    // over any numbers that follow it.
                    if(((__coordinateValueBuilder_coordinateMatch[1]) != (null) && true))
                    {
                        return new _CoordinateValue(true);
                    }
                    // Groups 2 and 3 hold x and y, e.g. "{ 1.5 , -2 }" gives x 1.5 and y -2.
                    double __coordinateValueBuilder_x = Functions.parseFloat(__coordinateValueBuilder_coordinateMatch[2]);

                    double __coordinateValueBuilder_y = Functions.parseFloat(__coordinateValueBuilder_coordinateMatch[3]);

                    return new _CoordinateValue(false,__coordinateValueBuilder_x,__coordinateValueBuilder_y);
                }
            }
            return  null;
        }
    }
}
