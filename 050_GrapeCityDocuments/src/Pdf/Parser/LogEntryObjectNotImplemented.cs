/*
 * Builds a warning-level log entry stating that the given value's kind of object is not
 * implemented.
 */
namespace GrapeCity.Documents.Pdf.Parser
{
    using GrapeCity.Documents.Pdf.Log;
    using GrapeCity.Documents.Pdf.Localization;
    using GrapeCity.Documents.Core;
    using System.ComponentModel;

    /// <summary>
    /// Represents a log entry about not implemented pdf object.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LogEntryObjectNotImplemented : LogEntryContentStreamProcessor
    {
        internal LogEntryObjectNotImplemented() : base() { }

        /// <summary>
        /// The message is the value's description followed by the literal ". Not implemented.",
        /// which is not taken from the localized strings.
        /// </summary>
        public LogEntryObjectNotImplemented(object value) : 
            base(LogEntrySeverity.Warning, DocumentUtils.DescribeObject(value) + ". Not implemented.")
        {
        }
    }
}
