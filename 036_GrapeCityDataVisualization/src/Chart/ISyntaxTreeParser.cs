/*
 * Parses an expression string into the root node of an IExpressionSyntaxTree.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISyntaxTreeParser
    {
        IExpressionSyntaxTree _parse(string expression);
    }
}
