using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Expressions
{
	/// <summary>
	/// Defines an expression evaluator service. 
	/// </summary>
	public interface IExpressionEvaluatorService
	{
		/// <summary>
		/// Evaluates an expression.
		/// </summary>
		/// <param name="expression">The instance of ExpressionInfo that is an expression to evaluate.</param>
		object Evaluate(ExpressionInfo expression);

		/// <summary>
		/// Verifies that an expression is valid.
		/// </summary>
		/// <param name="expression">The instance of ExpressionInfo to verify.</param>
		/// <returns>True or false</returns>
		bool IsValid(ExpressionInfo expression);
	}
}
