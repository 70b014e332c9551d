/*
 * Declares a parameter validator that checks a context and then reports validity, error kind and
 * message. It also declares enums for parameter state, parameter data type and validation error.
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

    public enum ParameterState
    {
        HasValidValue = 0,
        MissingValidValue = 1,
        HasOutstandingDependencies = 2,
        DynamicValuesUnavailable = 3
    }

    public enum ParameterType
    {
        Boolean = 0,
        DateTime = 1,
        Integer = 2,
        Float = 3,
        String = 4
    }

    /// <summary>
    /// ParameterNotValidated is 0, so the default value means no validation has run yet. Shared
    /// names carry other numbers in ReportProcessingError; for example, 1 here is 13 there.
    /// </summary>
    public enum ParameterValidationError
    {
        ParameterNotValidated = 0,
        NullValueAssignedToNonNullableParameter = 1,
        BlankValueAssignedToNonBlankParameter = 2,
        InvalidDataTypeForParameter = 3,
        ParameterValueIsNotValid = 4,
        NoErrors = 5
    }
}
