using System;
using System.Linq;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    /// <summary>
    /// Exception thrown from DataSourceException class.
    /// </summary>
    public class DataSourceException : Exception
    {
        /// <summary>
        /// An enumeration of known cases where this exception may be thrown.
        /// </summary>
        public enum Codes
        {
            /// <summary>
            /// General error
            /// </summary>
            General,

            /// <summary>
            /// Unable to create connection
            /// </summary>
            UnableToCreateConnection,

            /// <summary>
            /// Unable to open connection
            /// </summary>
            UnableToOpenConnection,

            /// <summary>
            /// Unable to execute query
            /// </summary>
            ExecuteQueryError,

            /// <summary>
            /// Invalid connection string
            /// </summary>
            InvalidConnectionString,

            /// <summary>
            /// Unable to create command
            /// </summary>
            UnableToCreateCommand,

            /// <summary>
            /// Unable to retreive schema
            /// </summary>
            UnableToRetreiveSchema,

            /// <summary>
            /// Schema provider not available for extension
            /// </summary>
            SchemaProviderUnavaliable
        }

        /// <summary>
        /// Gets the code
        /// </summary>
        public Codes Code { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceException"/> class
        /// with a specified error message.
        /// </summary>
        /// <param name="message">
        /// The error message that explains the reason for the exception.
        /// </param>
        public DataSourceException(string message) : base(message) => Code = Codes.General;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceException"/> class
        /// with a specified error code.
        /// </summary>
        /// <param name="code">
        /// The <see cref="Codes"/> enum value that defines the type of error.
        /// </param>
        public DataSourceException(Codes code) => Code = code;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceException"/> class
        /// with a specified error code and message.
        /// </summary>
        /// <param name="code">
        /// The <see cref="Codes"/> enum value that defines the type of error.
        /// </param>
        /// <param name="message">
        /// The error message that explains the reason for the exception.
        /// </param>
        public DataSourceException(Codes code, string message) : base(message) => Code = code;
        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceException"/> class
        /// with a specified error code and error.
        /// </summary>
        /// <param name="code">
        /// The <see cref="Codes"/> enum value that defines the type of error.
        /// </param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception
        /// </param>
        public DataSourceException(Codes code, Exception innerException) : base(innerException.Message, innerException) => Code = code;
    }
}
