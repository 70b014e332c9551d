/*
 * Records an exception thrown while a content stream operator is processed. The entry keeps both
 * the operator, serialized as an XML attribute, and the exception details, serialized as an XML
 * element. Its message comes from a localized format filled with the exception's type name and the
 * operator's text. Sameness needs matching base data, equal operators and matching exception info.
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
    /// Represents the log entry for the exception during operator processing.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LogEntryOperatorException : LogEntryContentStreamProcessor
    {
        [XmlAttribute("Operator")] 
        public readonly OperatorInfo Operator;

        [XmlElement("Exception")]
        public readonly ExceptionInfo Exception;

        internal LogEntryOperatorException() : base() { }

        /// <summary>
        /// Severity is chosen by the caller. error must not be null, because its type name is read
        /// while the base message is built.
        /// </summary>
        internal LogEntryOperatorException(LogEntrySeverity severity, OperatorInfo oi, Exception error) :
            base(severity, string.Format(Strings.ExceptionInOperation, error.GetType().Name, oi))
        {
            Operator = oi;
            Exception = new ExceptionInfo(error);
        }

        public override bool IsSame(LogEntryBase other)
        {
            if (base.IsSame(other))
            {
                var otherEntry = other as LogEntryOperatorException;
                if (otherEntry != null)
                {
                    // Operators are compared field by field through OperatorInfo.Equals.
                    return this.Operator.Equals(otherEntry.Operator) && ExceptionInfo.IsSame(this.Exception, otherEntry.Exception);
                }
            }
            return false;
        }
    }
}
