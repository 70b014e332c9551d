/*
 * Records an exception raised while a content stream is enumerated as a critical log entry with a
 * fixed localized message. The exception's details are kept in an ExceptionInfo that serializes as
 * an XML element. Two such entries count as the same only when the base comparison agrees and
 * ExceptionInfo.IsSame matches their exceptions.
 */
namespace GrapeCity.Documents.Pdf.Parser
{
    using GrapeCity.Documents.Pdf.Localization;
    using GrapeCity.Documents.Pdf.Log;
    using GrapeCity.Documents.Common;
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents an exception during content stream enumeration.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LogEntryContentStreamEnumerateException : LogEntryContentStreamProcessor
    {
        [XmlElement("Exception")]
        public readonly ExceptionInfo Exception;

        /// <summary>
        /// Leaves Exception null.
        /// </summary>
        internal LogEntryContentStreamEnumerateException() : base() { }

        internal LogEntryContentStreamEnumerateException(Exception error) : 
            base(LogEntrySeverity.Critical, Strings.EnumeratorException)
        {
            Exception = new ExceptionInfo(error);
        }

        public override bool IsSame(LogEntryBase other)
        {
            if (base.IsSame(other))
            {
                var otherEntry = other as LogEntryContentStreamEnumerateException;
                if (otherEntry != null)
                {
                    return ExceptionInfo.IsSame(Exception, otherEntry.Exception);
                }
            }
            // Reached when the base comparison fails or other is not this entry type, so different
            // entry types never match.
            return false;
        }
    }
}
