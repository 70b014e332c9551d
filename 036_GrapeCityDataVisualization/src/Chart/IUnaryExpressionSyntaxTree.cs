/*
 * Syntax tree node for a unary expression, holding its single operand subtree.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IUnaryExpressionSyntaxTree : IExpressionSyntaxTree
    {
        IExpressionSyntaxTree _operand { get; }
    }
}
