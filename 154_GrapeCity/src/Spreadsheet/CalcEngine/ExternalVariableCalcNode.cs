/*
 * Registers external variables with the calculation engine by giving each one a new expression
 * range that holds its expression, with the variable as container, and then storing that range's
 * index back on the variable.
 */
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine
{
	internal sealed class ExternalVariableCalcNode : TwinCalcNode
	{
		public ExternalVariableCalcNode(CalculationEngine calcEngine) : base(calcEngine, CalcNodeType.ExternalVariable)
		{
		}

		public void Add(ExternalVariable externalVariable)
		{
			var clacEngine = this._calcEngine;
			int exprRangeIndex = clacEngine.CreateExpressionRange();
			var expressionRanges = clacEngine._expressionRanges;
			var expression = externalVariable._expression;
			expressionRanges[exprRangeIndex].Expression = expression;
			expressionRanges[exprRangeIndex].Container = externalVariable;
			// Expressions flagged VariableSource, and volatile variables, go into the node's first
			// part; all others are appended normally.
			if (expression != null && ((expression._exprFlags & ExpressionFlags.VariableSource) != 0 || externalVariable.IsVolatile))
				this.AppendExpressionRangeInFirstPart(expressionRanges, exprRangeIndex);
			else
				this.AppendNewExpressionRange(expressionRanges, exprRangeIndex);
			externalVariable._exprRangeIndex = exprRangeIndex;
		}
	}
}
