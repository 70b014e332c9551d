// The parameter validator contract, moved out of BarCodes/_ar_.cs: it names ValidateParameterContext
// (ValidateParameterContext.cs here) and comes in with the parameter validation.
namespace GrapeCity.QuaveRen.Core.Rendering.ReportParameters
{
    using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;

    /// <summary>
    /// Parameter validation result holder. Call Validate before reading IsValid, ValidationState or
    /// ErrorMessage.
    /// </summary>
    internal interface IParameterValidator
    {
        /// <summary>
        /// Updates IsValid, ValidationState and ErrorMessage from the context.
        /// </summary>
        void Validate(ValidateParameterContext ctx);

        bool IsValid { get; }

        ParameterValidationError ValidationState { get; }

        string ErrorMessage { get; }
    }
}
