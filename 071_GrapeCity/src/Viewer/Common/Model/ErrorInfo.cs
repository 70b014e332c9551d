using System;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Error information.
    /// </summary>
    public struct ErrorInfo
    {
        /// <summary>
        /// The level of error.
        /// </summary>
        public enum Level
        {
            /// <summary>
            /// Information message, not an error or warning.
            /// </summary>
            Info,
            /// <summary>
            /// Warning, user code can partially continue execution.
            /// </summary>
            Warning,
            /// <summary>
            /// Unrecoverable error, user code cannot continue execution.
            /// </summary>
            Error,
        }

        /// <summary>
        /// Error information about exception.
        /// </summary>
        public ErrorInfo(Exception exception)
            : this()
        {
            // An exception always counts as an unrecoverable error.
            Severity = Level.Error;
            Exception = exception;
            // Info holds the full exception text, including its type, message and stack trace.
            Info = exception.ToString();
        }

        /// <summary>
        /// Error information with specified level.
        /// </summary>
        public ErrorInfo(Level level, string info)
            : this()
        {
            Severity = level;
            // Level-based errors carry no exception, so callers must check Exception for null
            // before using it.
            Exception = null;
            Info = info;
        }

        /// <summary>
        /// Gets error level.
        /// </summary>
        public Level Severity { get; private set; }

        /// <summary>
        /// Gets error exception.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Gets error information.
        /// </summary>
        public string Info { get; private set; }
    }
}
