using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Expressions
{
    /// <summary>
    /// Evaluation uses the current report item context, so results differ between items. IsValid
    /// allows checking an expression before calling Evaluate.
    /// </summary>
    public interface IExpressionEvaluatorService
    {
        /// <summary>
        /// Evaluates a specified expression based on fields and values in current report item context.
        /// </summary>
        /// <param name="expression">The expression object to be evaluated.</param>
        /// <returns>The evaluation result of the specified expression.</returns>
        object Evaluate(ExpressionInfo expression);

        /// <summary>
        /// Determines whether the specified expression is valid to be evaluated.
        /// </summary>
        /// <param name="expression">The specified expression object to be verified.</param>
        /// <returns>True if the specified expression is valid; false otherwise.</returns>
        bool IsValid(ExpressionInfo expression);
    }
}
