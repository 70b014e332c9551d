/*
 * Log entries raised while a content stream is processed, all derived from one base entry type.
 * Each constructor either fixes or receives the severity, and each builds the message. The
 * enumerate and operator entries also keep an ExceptionInfo. Their IsSame overrides extend the
 * base comparison with that captured exception and, for operators, with the OperatorInfo.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.OpenType;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace GrapeCity.Documents.Pdf.Parser
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class LogEntryContentStreamProcessor : LogEntry
  {
    internal LogEntryContentStreamProcessor()
    {
    }

    public LogEntryContentStreamProcessor(LogEntrySeverity severity, string message) : base(severity, message)
    {
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class LogEntryContentStreamEnumerateException : LogEntryContentStreamProcessor
  {
    [XmlElement("Exception")]
    public readonly ExceptionInfo Exception;

    internal LogEntryContentStreamEnumerateException()
    {
    }

    /// <summary>
    /// Always logged as Critical with a fixed localized message, so the failure details are held
    /// only in Exception.
    /// </summary>
    internal LogEntryContentStreamEnumerateException(Exception ex) : 
      base(LogEntrySeverity.Critical, Strings.ParserContentStreamEnumerateError)
    {
      Exception = new ExceptionInfo(ex);
    }

    /// <summary>
    /// Equal only when the base comparison passes, other has the same type, and
    /// ExceptionInfo.IsSame holds for both captured exceptions.
    /// </summary>
    public override bool IsSame(LogEntryBase other)
    {
      if (base.IsSame(other))
      {
        if (other is LogEntryContentStreamEnumerateException o)
        {
          return ExceptionInfo.IsSame(Exception, o.Exception);
        }
      }
      return false;
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class LogEntryInvalidObjectContent : LogEntryContentStreamProcessor
  {
    internal LogEntryInvalidObjectContent()
    {
    }

    /// <summary>
    /// The message joins the object's description and the given text with ". ", so description D
    /// and message M give "D. M". The severity is always Warning.
    /// </summary>
    public LogEntryInvalidObjectContent(object value, string message) : base(LogEntrySeverity.Warning,
      string.Format("{0}. {1}", DocumentUtilities.DescribeObject(value), message))
    {
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class LogEntryObjectNotImplemented : LogEntryContentStreamProcessor
  {
    internal LogEntryObjectNotImplemented()
    {
    }

    /// <summary>
    /// Uses the same message pattern as LogEntryInvalidObjectContent, with the fixed text "Not
    /// implemented." and Warning severity.
    /// </summary>
    public LogEntryObjectNotImplemented(object value) : base(LogEntrySeverity.Warning,
      string.Format("{0}. Not implemented.", DocumentUtilities.DescribeObject(value)))
    {
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class LogEntryOperatorException : LogEntryContentStreamProcessor
  {
    [XmlAttribute("Operator")]
    public readonly OperatorInfo Operator;

    [XmlElement("Exception")]
    public readonly ExceptionInfo Exception;

    internal LogEntryOperatorException()
    {
    }

    /// <summary>
    /// Unlike the other entries, the caller chooses the severity. The message uses the same format
    /// as PdfOperatorException, so ex must not be null.
    /// </summary>
    internal LogEntryOperatorException(LogEntrySeverity severity, OperatorInfo operatorInfo, Exception ex) : base(
      severity, string.Format(Strings.ParserOperatorException, ex.GetType().Name, operatorInfo))
    {
      Operator = operatorInfo;
      Exception = new ExceptionInfo(ex);
    }

    /// <summary>
    /// Requires the base comparison, the same entry type, equal OperatorInfo values and matching
    /// captured exceptions, checked in that order.
    /// </summary>
    public override bool IsSame(LogEntryBase other)
    {
      if (base.IsSame(other))
      {
        if (other is LogEntryOperatorException o)
        {
          if (Operator.Equals(o.Operator))
          {
            return ExceptionInfo.IsSame(Exception, o.Exception);
          }
        }
      }
      return false;
    }
  }
}
