/*
 * Exception types for content stream processing. PdfOperatorException records which operator
 * failed and builds its message from the inner exception's type name and the operator info.
 */
using System;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Operators;

namespace GrapeCity.Documents.Pdf.Parser
{
  internal class PdfContentStreamProcessorException : PdfException
  {
    public PdfContentStreamProcessorException(string message) : base(message)
    {
    }

    public PdfContentStreamProcessorException(string message, Exception innerException) : base(message, innerException)
    {
    }
  }

  internal class PdfOperatorException : PdfContentStreamProcessorException
  {
    public OperatorInfo Operator;
    /// <summary>
    /// innerException must not be null, because its type name is read while the base message is
    /// built.
    /// </summary>
    internal PdfOperatorException(OperatorInfo operatorInfo, Exception innerException) : 
      base(string.Format(Strings.ParserOperatorException, innerException.GetType().Name, operatorInfo), innerException)
    {
      Operator = operatorInfo;
    }
  }
}
