/*
 * Holds one user-chosen sort: the expression to sort by, the name of the scope it applies to, and
 * the direction. All three are readonly and fixed when the struct is built.
 */
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	public struct InteractiveSort
	{
		public readonly ExpressionInfo SortExpression;
		public readonly string SortExpressionScope;
		public readonly Def.SortDirection Direction;

		public InteractiveSort(ExpressionInfo sortExpression, string sortExpressionScope, Def.SortDirection direction)
		{
			this.SortExpression = sortExpression;
			this.SortExpressionScope = sortExpressionScope;
			this.Direction = direction;
		}
	}
}
