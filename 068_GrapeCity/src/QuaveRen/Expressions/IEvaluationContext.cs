using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Expressions
{
	/// <summary>
	/// Represents expression evaluation context:
	/// - provides runtime state of the report (fields, parameters)
	/// - implements IDynamicObject to allow dynamic expressions evaluation
	/// </summary>
	public interface IEvaluationContext : IExpressionContext, IDynamicObject
	{
		/// <summary>
		/// Returns instance of evaluation context attached to specified rendering context.
		/// </summary>
		/// <param name="renderingContext">Rendering context to use for evaluation.</param>
		/// <returns>Evaluation context for a specified rendering context.</returns>
		IEvaluationContext Fork(RenderingContext renderingContext);
	}
}
