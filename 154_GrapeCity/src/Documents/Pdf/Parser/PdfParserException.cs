/*
 * Parser exception that also records the stream offset where parsing failed, exposed as
 * StreamPosition. The two-argument constructor passes a null inner exception.
 */
using GrapeCity.Documents.Pdf.Properties;
using System;

namespace GrapeCity.Documents.Pdf.Parser
{
  internal class PdfParserException : PdfException
  {
    long m_StreamPosition;

    public PdfParserException(string message, long streamPosition) :
      this(message, null, streamPosition)
    {
    }

    public PdfParserException(string message, Exception innerException, long streamPosition) :
      base(message, innerException)
    {
      m_StreamPosition = streamPosition;
    }

    public long StreamPosition => m_StreamPosition;
  }
}
