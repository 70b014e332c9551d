using System;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    /// <summary>
    /// Represents a database connection error.
    /// </summary>
    public class DataSourceException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceException"/> class with an error description.
        /// </summary>
        public DataSourceException(string message)
            : base(message)
        {
            // Callers that pass only a message get the General code, so Code is never left unset
            // by this constructor.
            this.Code = Codes.General;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceException"/> class with an error description.
        /// </summary>
        public DataSourceException(Codes code)
        {
            // No message is passed to the base, so Message falls back to the default text of
            // Exception and only Code tells the cause.
            this.Code = code;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceException"/> class with an error description.
        /// </summary>
        public DataSourceException(Codes code, string message)
            : base(message)
        {
            this.Code = code;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceException"/> class with an error description.
        /// </summary>
        public DataSourceException(Codes code, Exception innerException)
            : base(innerException.Message, innerException)
        {
            // The message is copied from the inner exception, so innerException must not be null
            // or this constructor throws before Code is set.
            this.Code = code;
        }

        /// <summary>
        /// The unique error code.
        /// </summary>
        public enum Codes
        {
            /// <summary>
            /// Unknown error occured.
            /// </summary>
            General,
            /// <summary>
            /// Unable to create connection with active data source provider.
            /// </summary>
            UnableToCreateConnection,
            /// <summary>
            /// Unable to open connection.
            /// </summary>
            UnableToOpenConnection,
            /// <summary>
            /// Unable to execute query on active data source.
            /// </summary>
            ExecuteQueryError,
            /// <summary>
            /// Unable to parse or set connection string.
            /// </summary>
            InvalidConnectionString,
            /// <summary>
            /// Unable to create data base command.
            /// </summary>
            UnableToCreateCommand,
            /// <summary>
            /// Unable to retreive database schema.
            /// </summary>
            UnableToRetreiveSchema,
            /// <summary>
            /// Unable to retreive schema provider properly.
            /// </summary>
            SchemaProviderUnavaliable
        }

        /// <summary>
        /// The unique error code.
        /// </summary>
        public Codes Code { get; private set; }
    }
}
