using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    /// <summary>
    /// Represents exceptions that can occurred when using data source.
    /// </summary>
    public class DataSourceException : Exception
    {
        /// <summary>
        /// Retrieve current error code.
        /// </summary>
        public Codes Code { get; private set; }

        /// <summary>
        /// Creates an instance of <see cref="DataSourceException"/> with specified message.
        /// </summary>
        public DataSourceException(string message)
            : base(message)
        {
            // Message-only errors are always categorized as General, so callers switching on Code
            // can treat this case as uncategorized.
            Code = Codes.General;
        }

        /// <summary>
        /// Creates an instance of <see cref="DataSourceException"/> with specified code.
        /// </summary>
        public DataSourceException(Codes code)
        {
            // No message is passed to the base, so Message falls back to the default text supplied
            // by Exception; Code is the only specific information here.
            Code = code;
        }

        /// <summary>
        /// Creates an instance of <see cref="DataSourceException"/> with specified code.
        /// </summary>
        public DataSourceException(Codes code, string message) : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// Creates an instance of <see cref="DataSourceException"/> with specified code and inner exception instance.
        /// </summary>
        public DataSourceException(Codes code, Exception innerException) : base(innerException.Message, innerException)
        {
            // The inner exception's message is reused as this exception's message, so
            // innerException must not be null or the base call throws before Code is set.
            Code = code;
        }

        /// <summary>
        /// Error codes.
        /// </summary>
        public enum Codes
        {
            /// <summary>
            /// Error not categorized.
            /// </summary>
            General,
            /// <summary>
            /// Unable to create connection object.
            /// </summary>
            UnableToCreateConnection,
            /// <summary>
            /// Unable to open data source.
            /// </summary>
            UnableToOpenConnection,
            /// <summary>
            /// Error occurred during query execution.
            /// </summary>
            ExecuteQueryError,
            /// <summary>
            /// Connection string it invalid.
            /// </summary>
            InvalidConnectionString,
            /// <summary>
            /// Unable to initialize command object.
            /// </summary>
            UnableToCreateCommand,
            /// <summary>
            /// Unable to retrieve schema from the data source.
            /// </summary>
            UnableToRetreiveSchema,
            /// <summary>
            /// Schema provider is null.
            /// </summary>
            SchemaProviderUnavaliable
        }
    }
}
