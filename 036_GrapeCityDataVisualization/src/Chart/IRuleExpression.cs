/*
 * An expression that is evaluated against a given view and yields an untyped object.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRuleExpression : IExpression
    {
         object _evaluate(IView current);
    }
}
