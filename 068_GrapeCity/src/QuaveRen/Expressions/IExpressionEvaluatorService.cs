namespace GrapeCity.QuaveRen.Expressions
{
	/// <summary>
	/// Specifies the set of methods to evaluate expressions by the client.
	/// </summary>
	public interface IExpressionEvaluatorService
	{
		/// <summary>
		/// Evaluates the specified expression.
		/// </summary>
		/// <param name="expression">Expression to evaluate.</param>
		/// <returns>Evaluation result.</returns>
		object Evaluate(Enterprise.Data.Expressions.ExpressionInfo expression);

		/// <summary>
		/// Validates expression syntax.
		/// </summary>
		/// <param name="expression">Expression to validate.</param>
		/// <returns>True if the expression is valid, false if it is not.</returns>
		bool IsValid(Enterprise.Data.Expressions.ExpressionInfo expression);
	}
}
