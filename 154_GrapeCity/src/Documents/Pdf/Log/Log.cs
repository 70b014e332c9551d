using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Serialization;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace GrapeCity.Documents.Pdf.Log;

/// <summary>
/// Represents logging capabilities.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public class Log
{
#nullable disable
    [XmlAttribute("LogMaxSize")]
    [DefaultValue(DefaultLogMaxSize)]
    private int _logMaxSize = DefaultLogMaxSize;
    private const int DefaultLogMaxSize = 100;

    /// <summary>
    /// One serializer per thread, created on first use, so concurrent Save and Load calls do not
    /// share an instance.
    /// </summary>
    [ThreadStatic]
    static PdfSerializer serialization;

    static PdfSerializer Serializer
    {
        get
        {
            if (serialization == null)
            {
                serialization = new PdfSerializer();
                // Loading is done with LoaderSecurity switched on for every serializer created
                // here.
                serialization.LoaderSecurity = true;
            }
            return serialization;
        }
    }

    /// <summary>
    /// Gets or sets maximum size of the log in entries.
    /// </summary>
    [XmlIgnore]
    public int LogMaxSize
    {
        get { return this._logMaxSize; }
        set { this._logMaxSize = value; }
    }

    [XmlElement("OperationStack")]
    public readonly OperationStack OperationStack = new OperationStack();


    [XmlElement("Items")]
    public readonly LogEntryList Items = new LogEntryList();

    private void Add(LogEntryBase le)
    {
        // A negative maximum means no limit; once the limit is reached, only entries of Warning
        // severity or worse are still added.
        if (LogMaxSize < 0 || Items.Count < LogMaxSize || le.Severity >= LogEntrySeverity.Warning)
            Items.Add(le);
    }

    /// <summary>
    /// Returns true if this and the <paramref name="other"/> objects are equal.
    /// </summary>
    public bool IsSame(Log other)
    {
        // Entries are compared pairwise in order, so the same entries in a different order are not
        // the same log.
        if (other == null)
            return false;

        if (this.OperationStack.Count != other.OperationStack.Count || this.Items.Count != other.Items.Count)
            return false;

        for (int i = 0; i < this.OperationStack.Count; i++)
        {
            if (!OperationBase.IsSame(this.OperationStack[i], other.OperationStack[i]))
                return false;
        }

        for (int i = 0; i < this.Items.Count; i++)
        {
            if (!LogEntryBase.IsSame(this.Items[i], other.Items[i]))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true if <paramref name="v1"/> and <paramref name="v2"/> are equal.
    /// </summary>
    public static bool IsSame(Log v1, Log v2)
    {
        if (v1 == null)
            return v2 == null;

        if (v2 == null)
            return false;

        return v1.IsSame(v2);
    }

    /// <summary>
    /// Saves the log to <paramref name="stream"/> in XML format.
    /// </summary>
    public void Save(Stream stream)
    {
        Serializer.Save(stream, this);
    }

    /// <summary>
    /// Saves the log to <paramref name="fileName"/> in XML format.
    /// </summary>
    public void Save(string fileName)
    {
        Serializer.Save(fileName, this);
    }

    /// <summary>
    /// Clears the log - removes all entries.
    /// </summary>
    public void Clear()
    {
        OperationStack.Clear();
        Items.Clear();
    }

    /// <summary>
    /// Adds <paramref name="op"/> to the beginning of OperationStack.
    /// </summary>
    public void BeginOperation(OperationBase op)
    {
        OperationStack.Push(op);
    }

    /// <summary>
    /// Adds OperationParsePdfObject to the beginning of OperationStack.
    /// </summary>
    public void BeginParseValue(string parsedObjectType, IPdfObject srcPdfObject)
    {
        OperationStack.Push(new OperationParsePdfObject(parsedObjectType, PdfObjectInfo.Create(srcPdfObject)));
    }

    /// <summary>
    /// Adds OperationParsePdfObject to the beginning of OperationStack.
    /// </summary>
    public void BeginParseValue(Type parsedObjectType, IPdfObject srcPdfObject)
    {
        BeginParseValue(parsedObjectType.FullName, srcPdfObject);
    }

    /// <summary>
    /// Removes the head operation from OperationStack.
    /// </summary>
    public void EndOperation()
    {
        // Throws if the stack is empty, so every EndOperation must match an earlier Begin call.
        var op = OperationStack.Pop();

        // Nothing is logged for an operation that never had an entry logged under it; its begin
        // and end stay out of the log.
        if (op.Applied)
        {
            int i = this.Items.Count - 1;
            LogEntrySeverity worst = LogEntrySeverity.Info;
            // Walks back to this operation's begin entry, tracking the worst severity logged after
            // it, and raises the begin entry to that severity, e.g. an Info and a Warning after it
            // make the begin a Warning.
            for (; i >= 0; i--)
            {
                var le = this.Items[i];
                var begin = le as LogEntryOperationBegin;
                if (begin != null && begin.Operation == op)
                {
                    le.Severity = worst;
                    break;
                }
                // Nested begin and end entries count too, so a warning deep inside propagates to
                // every enclosing begin.
                worst = (LogEntrySeverity)Math.Max((int)worst, (int)le.Severity);
            }

            // The end entry is Info severity and can be dropped by the size limit, while the begin
            // entry may survive because its severity was raised.
            Add(new LogEntryOperationEnd(op));
        }
    }

    /// <summary>
    /// Adds new log entry.
    /// </summary>
    public void AddItem(LogEntryBase le)
    {
        // Finds the innermost operation that already has a begin entry; operations are stored
        // outermost first.
        int i = OperationStack.Count - 1;
        for (; i >= 0; i--)
        {
            if (OperationStack[i].Applied)
                break;
        }
        // Begin entries are then written for every not yet logged operation, outermost first, so
        // the log nests properly before the entry itself.
        i++;
        for (; i < OperationStack.Count; i++)
        {
            Add(new LogEntryOperationBegin(OperationStack[i]));
            // Marked as applied even if the size limit dropped the begin entry, so EndOperation
            // still adds an end entry.
            OperationStack[i].Applied = true;
        }

        Add(le);
    }

    /// <summary>
    /// Loads a log from the given stream.
    /// </summary>
    public static Log Load(Stream stream)
    {
        return (Log)Serializer.Load(stream, typeof(Log));
    }

    /// <summary>
    /// Loads a log from the given file.
    /// </summary>
    public static Log Load(string fileName)
    {
        return (Log)Serializer.Load(fileName, typeof(Log));
    }
}

/// <summary>
/// A base class for an Info entry.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
[GrapeCity.Documents.Common.Serialization.ClassSerialization(true)]
public abstract class LogEntryBase
{
    internal LogEntryBase()
    {
    }

    public LogEntryBase(LogEntrySeverity severity)
    {
        _severity = severity;
    }

    [XmlAttribute("Severity")]
    private LogEntrySeverity _severity;

    /// <summary>
    /// Returns true if this and the <paramref name="other"/> objects are considered equal.
    /// </summary>
    public virtual bool IsSame(LogEntryBase other)
    {
        // Entries of different runtime types are never the same, even with equal severity.
        return other != null && GetType() == other.GetType() && _severity == other._severity;
    }

    /// <summary>
    /// Returns true if <paramref name="v1"/> and <paramref name="v2"/> are considered equal.
    /// </summary>
    public static bool IsSame(LogEntryBase v1, LogEntryBase v2)
    {
        if (v1 == null)
            return v2 == null;

        if (v2 == null)
            return false;

        return v1.IsSame(v2);
    }

    /// <summary>
    /// Gets information severity.
    /// </summary>
    public LogEntrySeverity Severity
    {
        get { return _severity; }
        internal set { _severity = value; }
    }

    public abstract string Message { get; }
}

/// <summary>
/// A base class for an Info entry containing text data.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal class LogEntry : LogEntryBase
{
#nullable disable
    internal LogEntry() : base()
    {
    }

    public LogEntry(LogEntrySeverity severity, string message)
        : base(severity)
    {
        _message = message;
    }

    [XmlAttribute("Message")]
    [DefaultValue(null)]
    string _message;

    public override bool IsSame(LogEntryBase other)
    {
        if (base.IsSame(other))
        {
            LogEntry op = other as LogEntry;
            if (op != null)
                return _message == op._message;
        }
        return false;
    }

    /// <summary>
    /// Gets message associated with the entry.
    /// </summary>
    public override string Message
    {
        get { return _message; }
    }
}

/// <summary>
/// A base class for parsing-related log entries.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal class LogEntryParser : LogEntry
{
#nullable disable
    internal LogEntryParser() : base()
    {
    }

    public LogEntryParser(LogEntrySeverity severity, string message)
        : base(severity, message)
    {
    }

    public LogEntryParser(LogEntrySeverity severity, string message, long streamPosition)
        : base(severity, message)
    {
        _streamPosition = streamPosition;
    }

    [XmlAttribute("StreamPosition")]
    [DefaultValue(0)]
    private long _streamPosition;

    public override bool IsSame(LogEntryBase other)
    {
        if (base.IsSame(other))
        {
            LogEntryParser op = other as LogEntryParser;
            if (op != null)
                return _streamPosition == op._streamPosition;
        }
        return false;
    }

    /// <summary>
    /// Gets a position in the input stream where an error occured.
    /// </summary>
    public long StreamPosition
    {
        get { return _streamPosition; }
    }

    public override string Message
    {
        get
        {
            // Zero is the unset default, so no position is shown for position zero.
            if (_streamPosition > 0)
                return base.Message + "\r\nStream position: " + _streamPosition.ToString();
            return base.Message;
        }
    }
}

/// <summary>
/// Represents a log entry containing an exception.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal class LogEntryException : LogEntry
{
#nullable disable
    internal LogEntryException() : base()
    {
    }

    /// <summary>
    /// The message is copied from the exception, so a null exception throws here.
    /// </summary>
    public LogEntryException(LogEntrySeverity severity, Exception exception)
        : base(severity, exception.Message)
    {
        _exception = new GrapeCity.Documents.Common.ExceptionInfo(exception);
    }

    /// <summary>
    /// The text and the exception message are joined by a line break.
    /// </summary>
    public LogEntryException(LogEntrySeverity severity, string message, Exception exception)
        : base(severity, message + "\r\n" + exception.Message)
    {
        _exception = new GrapeCity.Documents.Common.ExceptionInfo(exception);
    }

    /// <summary>
    /// Without an explicit severity an exception is logged as Critical.
    /// </summary>
    public LogEntryException(Exception exception) : this(LogEntrySeverity.Critical, exception)
    {
    }

    [XmlElement("Exception")]
    private GrapeCity.Documents.Common.ExceptionInfo _exception;

    public override bool IsSame(LogEntryBase other)
    {
        if (base.IsSame(other))
        {
            LogEntryException op = other as LogEntryException;
            if (op != null)
                return GrapeCity.Documents.Common.ExceptionInfo.IsSame(_exception, op._exception);
        }
        return false;
    }

    /// <summary>
    /// Gets the exception.
    /// </summary>
    public GrapeCity.Documents.Common.ExceptionInfo Exception
    {
        get { return _exception; }
    }
}

/// <summary>
/// Represents the start or the end of an operation.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal abstract class LogEntryOperation : LogEntryBase
{
#nullable disable
    internal LogEntryOperation() : base()
    {
    }

    /// <summary>
    /// Operation entries start as Info; EndOperation may later raise the begin entry's severity.
    /// </summary>
    public LogEntryOperation(OperationBase operation) : base(LogEntrySeverity.Info)
    {
        _operation = operation;
    }

    [XmlElement("Operation")]
    private OperationBase _operation;

    public override bool IsSame(LogEntryBase other)
    {
        if (base.IsSame(other))
        {
            LogEntryOperation op = other as LogEntryOperation;
            if (op != null)
                return OperationBase.IsSame(_operation, op._operation);
        }
        return false;
    }

    /// <summary>
    /// Gets the operation.
    /// </summary>
    public OperationBase Operation
    {
        get { return _operation; }
    }
}

/// <summary>
/// Represents the beginning of an operation.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal class LogEntryOperationBegin : LogEntryOperation
{
#nullable disable
    internal LogEntryOperationBegin() : base()
    {
    }

    public LogEntryOperationBegin(OperationBase operation) : base(operation)
    {
    }

    public override string Message
    {
        get { return "Begin. " + this.Operation.Description; }
    }
}

/// <summary>
/// Represents the end of an operation.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal class LogEntryOperationEnd : LogEntryOperation
{
#nullable disable
    internal LogEntryOperationEnd() : base()
    {
    }

    public LogEntryOperationEnd(OperationBase operation) : base(operation)
    {
    }

    public override string Message
    {
        get { return "End. " + this.Operation.Description; }
    }
}

/// <summary>
/// Represents an entry that is added to the log when a reference to a indirect PdfObject can't be resolved.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal class LogEntryFailedToResolveReference : LogEntryBase
{
#nullable disable
    internal LogEntryFailedToResolveReference() : base()
    {
    }

    public LogEntryFailedToResolveReference(PdfObjID objID) : base(LogEntrySeverity.Warning)
    {
        _objID = objID;
    }

    [XmlAttribute("ObjID")]
    private PdfObjID _objID;

    /// <summary>
    /// The ObjID attribute is written only for a non-empty id.
    /// </summary>
    protected bool ShouldSerializeObjID()
    {
        return !_objID.IsEmpty();
    }

    public override bool IsSame(LogEntryBase other)
    {
        if (base.IsSame(other))
        {
            LogEntryFailedToResolveReference op = other as LogEntryFailedToResolveReference;
            if (op != null)
                return _objID == op._objID;
        }
        return false;
    }
    /// <summary>
    /// Gets the objID.
    /// </summary>
    public PdfObjID ObjID
    {
        get { return _objID; }
    }

    public override string Message
    {
        get { return String.Format("Failed to resolve a reference to [{0}] PDF object.", _objID); }
    }
}

/// <summary>
/// Represents an entry that is added to the log when a PdfObject can't be converted to a C# value.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal class LogEntryInvalidPdfObject : LogEntryBase
{
#nullable disable
    internal LogEntryInvalidPdfObject() : base()
    {
    }

    public LogEntryInvalidPdfObject(PdfObjectInfo pdfObjectInfo, string message) : base(LogEntrySeverity.Warning)
    {
        _pdfObjectInfo = pdfObjectInfo;
        _message = message;
    }

    [XmlAttribute("Message")]
    [DefaultValue(null)]
    private string _message;

    [XmlElement("PdfObjectInfo")]
    private PdfObjectInfo _pdfObjectInfo = PdfObjectInfo.Null;

    protected bool ShouldSerializePdfObjectInfo()
    {
        // Nothing is written for the shared Null info or a null one.
        return _pdfObjectInfo != null && _pdfObjectInfo != PdfObjectInfo.Null;
    }

    /// <summary>
    /// Returns an instance of LogEntryInvalidPdfObject with message saying that it can't convert ipo to a C# object of the expected type.
    /// </summary>
    public static LogEntryInvalidPdfObject CantConvert(IPdfObject ipo, string expectedType)
    {
        var info = PdfObjectInfo.Create(ipo);
        return new LogEntryInvalidPdfObject(info, string.Format(Localization.Strings.ParserInvalidPdfObject, info.ToString(), expectedType));
    }

    /// <summary>
    /// Returns an instance of LogEntryInvalidPdfObject with message saying that it can't convert ipo to a C# object of the expected type.
    /// </summary>
    public static LogEntryInvalidPdfObject CantConvert(IPdfObject ipo, Type expectedType)
    {
        return CantConvert(ipo, expectedType.FullName);
    }

    public override bool IsSame(LogEntryBase other)
    {
        if (base.IsSame(other))
        {
            LogEntryInvalidPdfObject op = other as LogEntryInvalidPdfObject;
            if (op != null)
            {
                if (ValueInfo.IsSame(_pdfObjectInfo, op._pdfObjectInfo))
                    return _message == op._message;
            }
        }
        return false;
    }

    /// <summary>
    /// Gets the message associated with the entry.
    /// </summary>
    public override string Message
    {
        get { return this._message; }
    }

    /// <summary>
    /// Gets the information about the invalid IPdfObject.
    /// </summary>
    public PdfObjectInfo PdfObjectInfo
    {
        get { return this._pdfObjectInfo; }
    }
}
