/*
 * Visits expression syntax trees and produces a TResult, with one method for each node kind.
 * _visit accepts any node, while each of the other methods takes one specific node interface.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISyntaxTreeVisitor<TResult>
    {
        TResult _visitBinary(IBinaryExpressionSyntaxTree that);
        TResult _visitUnary(IUnaryExpressionSyntaxTree that);
        TResult _visitConditional(IConditionalExpressionSyntaxTree that);
        TResult _visitElementAccess(IElementAccessExpressionSyntaxTree that);
        TResult _visitPropertyAccess(IPropertyAccessExpressionSyntaxTree that);
        TResult _visitParents(IParenthesizedExpressionSyntaxTree that);
        TResult _visitLiteral(ILiteralExpressionSyntaxTree that);
        TResult _visitIdentifier(IIdentifierExpressionSyntaxTree that);
        /// <summary>
        /// _visitAt receives the same identifier node type as _visitIdentifier, so the two cases
        /// are told apart by which method is called, not by the type of the argument.
        /// </summary>
        TResult _visitAt(IIdentifierExpressionSyntaxTree that);
        TResult _visit(IExpressionSyntaxTree syntaxTree);
    }
}
