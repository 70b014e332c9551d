/*
 * Turns an expression string into a typed ISyntaxExpression of the kind T that the implementer
 * picks.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISyntaxParser<T>  where T : ISyntaxExpression
    {
        T parse(string expression);
    }
}
