namespace GrapeCity.Documents.Pdf.Parser
{
    using GrapeCity.Documents.Pdf.Log;
    using System.ComponentModel;

    /// <summary>
    /// Represents the base class for log entries for pdf content stream processing.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LogEntryContentStreamProcessor : LogEntry
    {
        /// <summary>
        /// Parameterless constructor is for XML deserialization; derived entries keep one each.
        /// </summary>
        internal LogEntryContentStreamProcessor() : base() { }
        /// <summary>
        /// Severity and message pass unchanged to LogEntry; subclasses fix the severity.
        /// </summary>
        public LogEntryContentStreamProcessor(LogEntrySeverity severity, string message) : base(severity, message)
        {
        }
    }
}
