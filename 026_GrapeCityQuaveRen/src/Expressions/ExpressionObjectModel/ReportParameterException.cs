using System;
using System.Runtime.Serialization;
using System.ComponentModel;
namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
	/// <summary>
    /// The exception that is thrown when a report parameter error occurs.
	/// </summary>
    /// <remarks>
    /// The exception message (<see cref="Exception.Message"/>) describes the parameter name, type, the value provided and the actual cause.
    /// <para>You can obtain a <see cref="ErrorCodes"/> member that uniquely identifies this exception type from the Data["ErrorCode"] object.</para>
    /// </remarks>
	[Serializable]
    public sealed class ReportParameterException : Exception
	{
		/// <summary>
		/// Error code for all report parameter exceptions
		/// </summary>
		/// <seealso cref="ReportParameterException.ErrorCode">ReportParameterException.ErrorCode</seealso>
		public enum ErrorCodes
		{
			/// <summary>
			/// Error code indicates a blank value was assigned to a parameter with non-blank value.
			/// </summary>
            BlankValueAssignedToNonBlankParameter,
			/// <summary>
			/// Error code indicates a data type mismatch between the parameter in the report and
			/// the value supplied.
			/// </summary>
            InvalidDataTypeForParameter,
			/// <summary>
			/// Error code indicates that null was supplied for a non-nullable parameter.
			/// </summary>
			/// <seealso cref="ReportParameter.Nullable">ReportParameter.Nullable</seealso>
			NullValueAssignedToNonNullableParameter,
			/// <summary>
			/// Error code indicates that the value supplied does not pass the validation of parameter expression.
			/// </summary>
			ParameterValueIsNotValid,
			/// <summary>
			/// Error code indicates that the value supplied by the user has not been validated.
			/// </summary>
			ParameterNotValidated,
			/// <summary>
			/// Error code indicates a cyclic parameter has been detected
			/// </summary>
			CyclicParameter
		}

		///<summary>
		/// Gets the code of how this parameter has been invalidated.
		/// </summary>
		///<remarks>
        ///Use this property to handle <see cref="ReportParameterException"/> exception caused by a report parameter.
		///For example, use this property to get <see cref="ErrorCodes"/>.<see cref="ErrorCodes.ParameterValueIsNotValid"/> when a
		///parameter value does not pass the validation criteria.  You could in your exception handler clear the existing
		///legal values and provide a new set of legal values for the user to pick from.
		///</remarks>
		public ErrorCodes ErrorCode
		{
			get
			{
			    // The code is kept as its name string in Data; an instance made with the
			    // parameterless constructor has no entry, so this read fails.
			    return (ErrorCodes)Enum.Parse(typeof(ErrorCodes), this.Data[@"ErrorCode"].ToString());
			}
		}

        /// <summary>
		/// This constructor supports framework infrastructure and is not intended to be used directly from your code.
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ReportParameterException()
        {
        }
		internal ReportParameterException(string message, ErrorCodes errorCode)
			: base(message)
		{
            // Stored as a string instead of the enum value so the Data entry keeps the same form
            // after exception serialization, and ErrorCode parses it back.
            this.Data[@"ErrorCode"] = errorCode.ToString();
		}

        /// <summary>
		/// Constructor used by .NET exception serialization architecture.
		/// </summary>
        /// <param name="info">SerializationInfo instance required by .NET exception serialization</param>
        /// <param name="context">StreamingContext instance required by .NET serialization</param>
        protected ReportParameterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
