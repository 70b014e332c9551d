using System;

namespace GrapeCity.QuaveRen.Rdl.Persistence
{
    /// <summary>
    /// The exception that is thrown when an error occurs while loading or saving the report
    /// </summary>
    public sealed class PersistenceException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceException"/> class.
        /// </summary>
        /// <param name="errorCode">The error code</param>
        /// <param name="message">The message</param>
        public PersistenceException(ErrorCodes errorCode, string message)
            : base(message)
        {
            // The code is kept in Data as its name so ErrorCode can parse it back; renaming an
            // enum member breaks round-tripping of codes stored elsewhere.
            Data["ErrorCode"] = errorCode.ToString();
        }

        /// <summary>
        /// Gets the persistence <see cref="ErrorCodes"/> value for this exception.
        /// </summary>
        /// <value>
        /// The persistence <see cref="ErrorCodes"/> value for this exception.
        /// </value>
        public ErrorCodes ErrorCode => (ErrorCodes)Enum.Parse(typeof(ErrorCodes), Data["ErrorCode"].ToString());

        /// <summary>
        /// Defines constants that represent all possible defined error codes
        /// </summary>
        public enum ErrorCodes
        {
            /// <summary>
            /// Specified file cannot be loaded or saved as RDL
            /// </summary>
            UnrecognizedFileFormat,

            /// <summary>
            /// No "namespaceURI" present
            /// </summary>
            MissingNamespaceURI
        }
    }
}
