namespace GrapeCity.Documents.Pdf.Parser
{
    using GrapeCity.Documents.Pdf.Localization;
    using System;

    /// <summary>
    /// Represents general errors in PDF content processing.
    /// </summary>
    public class PdfContentStreamProcessorException : PdfException
    {
        /// <summary>
        /// Initializes a new instance of the PdfContentStreamProcessorException class.
        /// </summary>
        public PdfContentStreamProcessorException(string message) : base(message){ }

        /// <summary>
        /// Initializes a new instance of the PdfContentStreamProcessorException class.
        /// </summary>
        public PdfContentStreamProcessorException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Represents errors in operator processing.
    /// </summary>
    public class PdfOperatorException : PdfContentStreamProcessorException
    {
        /// <summary>
        /// Holds the operator that was being handled when the inner exception was raised.
        /// </summary>
        public OperatorInfo Operator;

        /// <summary>
        /// The message names the inner exception's type and the operator; e must not be null, since
        /// its type is read before the base constructor runs.
        /// </summary>
        internal PdfOperatorException(OperatorInfo oi, Exception e):
            base(string.Format(Strings.ExceptionInOperation, e.GetType().Name, oi), e)
        {
            Operator = oi;
        }
    }
}
