using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Indicates that the report is not valid for processing.
    /// </summary>
    [Serializable]
    public class InvalidReportDefinitionException : ReportException
    {
        /// <summary>
        /// Defaults the error code to InvalidReport when the caller gives none.
        /// </summary>
        internal InvalidReportDefinitionException(string message)
            : this(message, ReportProcessingError.InvalidReport)
        {
        }

        internal InvalidReportDefinitionException(string message, ReportProcessingError errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// ErrorData carries extra details for the error code; the other constructors leave it
        /// unset.
        /// </summary>
        internal InvalidReportDefinitionException(string message, ReportProcessingError errorCode, string[] errorData)
            : base(message)
        {
            ErrorCode = errorCode;
            ErrorData = errorData;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidReportDefinitionException"/> class with
        /// the specified serialization and context information.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected InvalidReportDefinitionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
