using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IConditionalExpressionSyntaxTree : IExpressionSyntaxTree
    {
        IExpressionSyntaxTree _condition { get; }
        IExpressionSyntaxTree _falseExpression { get; }
        IExpressionSyntaxTree _trueExpression { get; }
    }
}
