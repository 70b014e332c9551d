namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
	/// <summary>
	/// The parameter validation error.
	/// </summary>
	public enum ParameterValidationError
	{
		/// <summary>
		/// Validation operation for the parameter was not executed.
		/// </summary>
		ParameterNotValidated,

		/// <summary>
		/// Null value is set to the parameter that is not nullable.
		/// </summary>
		NullValueAssignedToNonNullableParameter,

		/// <summary>
		/// Blank value is set to the parameter that cannot contain blank values.
		/// </summary>
		BlankValueAssignedToNonBlankParameter,

		/// <summary>
		/// Invalid data type is set to the parameter.
		/// </summary>
		InvalidDataTypeForParameter,

		/// <summary>
		/// Invalid parameter value is set.
		/// </summary>
		ParameterValueIsNotValid,

		/// <summary>
		/// No errors.
		/// </summary>
		NoErrors,
	}

	/// <summary>
	/// The parameter state.
	/// </summary>
	public enum ParameterState
	{
		/// <summary>
		/// Has valid value.
		/// </summary>
		HasValidValue,

		/// <summary>
		/// Missing valid value.
		/// </summary>
		MissingValidValue,

		/// <summary>
		/// Has outstanding dependencies.
		/// </summary>
		HasOutstandingDependencies,

		/// <summary>
		/// Dynamic values are unavailable.
		/// </summary>
		DynamicValuesUnavailable,
	}
}
