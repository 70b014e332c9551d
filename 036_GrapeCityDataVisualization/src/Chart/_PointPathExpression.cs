using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A condition on data points written as an expression ("@" is the point, "@.name" or
    /// "@['name']" one of its values), parsed once and evaluated for each point.
    /// </summary>
    public class _PointPathExpression : IPointPathExpression
    {
        private readonly IExpressionSyntaxTree _syntaxTree;

        public _PointPathExpression(string expression)
        {
            _syntaxTree = _SyntaxTreeParser._defaultParser._parse(expression);
        }

        public object _evaluate(IPointPathExpressionAdapter adapter)
        {
            return new _PointPathExpressionEvaluationVisitor(adapter)._visit(_syntaxTree);
        }
    }
}
