/*
 * Checks a parameter in a given context and reports its validity, error state and message.
 */
namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
	internal interface IParameterValidator
	{
		void Validate(ValidateParameterContext ctx);

		bool IsValid { get; }

		ParameterValidationError ValidationState { get; }

		string ErrorMessage { get; }
	}
}
