using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Expressions
{
	/// <summary>
	/// Contains information about the context in which expressions are being evaluated.
	/// </summary>
	public interface IEvaluationContext : IExpressionContext, IDynamicObject
	{
		/// <summary>
		/// Creates new context from current context for evaluating expressions in client rendering mode.
		/// </summary>
		/// <returns>new context</returns>
		IEvaluationContext Fork(RenderingContext renderingContext);
	}
}
