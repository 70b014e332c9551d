/*
 * Builds a warning-level log entry whose message joins a description of the offending value with
 * an explanation supplied by the caller.
 */
namespace GrapeCity.Documents.Pdf.Parser
{
    using GrapeCity.Documents.Pdf.Log;
    using GrapeCity.Documents.Pdf.Localization;
    using System.ComponentModel;
    using GrapeCity.Documents.Core;

    /// <summary>
    /// Represents the log entry about invalid object content.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LogEntryInvalidObjectContent : LogEntryContentStreamProcessor
    {
        internal LogEntryInvalidObjectContent() : base() { }

        /// <summary>
        /// The message takes the form "&lt;description&gt;. &lt;message&gt;", so the message "Bad
        /// operand" follows the description after a period and a space.
        /// </summary>
        public LogEntryInvalidObjectContent(object value, string message) : 
            base(LogEntrySeverity.Warning, string.Format("{0}. {1}", DocumentUtils.DescribeObject(value), message))
        {
        }
    }
}
