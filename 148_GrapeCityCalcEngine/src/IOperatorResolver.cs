/*
 * A hook hidden from IntelliSense that builds the Expression for an operator type from its left
 * and right argument expressions, given the engine.
 */
using System.ComponentModel;

namespace GrapeCity.CalcEngine
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IOperatorResolver
    {
        Expression Resolve(FormulaEngine engine, OperatorType opType, Expression leftArg, Expression rightArg);
    }
}
