/*
 * Turns an expression string into a rule expression that can be evaluated against views.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRuleExpressionBuilder
    {
        IRuleExpression build(string expression);
    }
}
