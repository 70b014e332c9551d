/*
 * A property access node in an expression syntax tree, holding the inner expression and the
 * accessed name.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IPropertyAccessExpressionSyntaxTree : IExpressionSyntaxTree
    {
        IExpressionSyntaxTree _expression { get; }
        string _name { get; }
    }
}
