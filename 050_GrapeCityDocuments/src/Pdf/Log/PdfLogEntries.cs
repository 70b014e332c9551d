using GrapeCity.Documents.Common;
using GrapeCity.Documents.Common.Serialization;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Serialization;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace GrapeCity.Documents.Pdf.Log
{
	/// <summary>
	/// The class represents a PDF log.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Log
	{
		/// <summary>
		/// Represents the default value of the <see cref="LogMaxSize"/> property.
		/// </summary>
		const int cLogMaxEntries = 100;

		/// <summary>
		/// Stored as an XML attribute and left out when it equals the default of 100.
		/// </summary>
		[XmlAttribute("LogMaxSize")]
		[System.ComponentModel.DefaultValue(cLogMaxEntries)]
		int _logMaxSize = cLogMaxEntries;

		/// <summary>
		/// Contains the stack of operations in progress. The operation on the top of the stack is being performed currently.
		/// </summary>
		[XmlElement("OperationStack")]
		public readonly OperationStack OperationStack = new OperationStack();

		/// <summary>
		/// Contains the log entries. 
		/// </summary>
		[XmlElement("Items")]
		public readonly LogEntryList Items = new LogEntryList();

		/// <summary>
		/// One serializer per thread, so concurrent Save and Load calls do not share an instance.
		/// </summary>
		[ThreadStatic]
		static PdfValueSerializer sSerializer;

		static PdfValueSerializer Serializer
		{
			get
			{
				// ThreadStatic fields are not initialized per thread by a field initializer, so
				// each thread creates its instance on first use.
				if (sSerializer == null)
				{
					sSerializer = new PdfValueSerializer();
					// Properties without a setter are skipped during serialization, which matters
					// for read-only members such as Message.
					sSerializer.IgorePropertiesWithoutSetter = true;
				}
				return sSerializer;
			}
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Log()
		{
		}

		/// <summary>
		/// Returns or sets the maximum number of warning and error log entries 
		/// cached by the log.<br/><br/>
		/// Usually the number of warning and error log entries is small. But erroneous
		/// PDF documents or a bug in the PDF parsing code can lead to a situation when
		/// the log cache grows indefinitely. Entries with the Error or higher severity
		/// are always cached; a negative value removes the limit.
		/// </summary>
		[XmlIgnore]
		public int LogMaxSize
		{
			get => _logMaxSize;
			set => _logMaxSize = value;
		}

		void AddItemCore(LogEntryBase le)
		{
			// Negative means no limit. Otherwise entries stop being added once the count reaches
			// the limit, but Error and higher are always kept. For example, with a limit of 100
			// and 100 items, a Warning is dropped and an Error is added as item 101.
			if (_logMaxSize < 0 || Items.Count < _logMaxSize || le.Severity >= LogEntrySeverity.Error)
				Items.Add(le);
		}

		/// <summary>
		/// Compares the current PDF log object with another one.
		/// </summary>
		/// <param name="other">A log object to compare with this instance.</param>
		/// <returns>
		/// True if this log object is the same as <paramref name="other"/>; 
		/// otherwise false.
		/// </returns>
		public bool IsSame(Log other)
		{
			if (other == null)
				return false;
			// Logs match only when both stacks and both item lists have equal length and pairwise
			// equal elements in the same order.
			if (OperationStack.Count != other.OperationStack.Count ||
				Items.Count != other.Items.Count)
				return false;
			for (int i = 0; i < OperationStack.Count; i++)
			{
				if (!OperationBase.IsSame(OperationStack[i], other.OperationStack[i]))
					return false;
			}
			for (int i = 0; i < Items.Count; i++)
			{
				if (!LogEntryBase.IsSame(Items[i], other.Items[i]))
					return false;
			}
			return true;
		}

        /// <summary>
        /// Compares the current PDF log object with another one.
        /// </summary>
        /// <param name="v1">The first log object to compare.</param>
        /// <param name="v2">The second log object to compare.</param>
        /// <returns>
        /// True if the log objects are the same; otherwise false.
        /// </returns>
        public static bool IsSame(Log v1, Log v2)
        {
            if (v1 == null)
                return v2 == null;
            if (v2 == null)
                return false;
            return v1.IsSame(v2);
        }

		#region Save
		/// <summary>
		/// Saves this PDF log to a stream by using XML serialization.
		/// </summary>
		/// <param name="stream">The stream to save the log to.</param>
		public void Save(Stream stream) => 
			Serializer.Serialize(stream, this);

		/// <summary>
		/// Saves this PDF log to a file by using XML serialization.
		/// </summary>
		/// <param name="fileName">Name of the file to save the log to.</param>
		public void Save(string fileName) =>
			Serializer.Serialize(fileName, this);
		#endregion
		#region Clear
		/// <summary>
		/// Clears current PDF log by removing all entries.
		/// </summary>
		public void Clear()
		{
			// Clearing the stack also drops operations in progress. A later EndOperation then has
			// nothing to pop.
			OperationStack.Clear();
			Items.Clear();
		}
		#endregion

		#region BeginOperation
		/// <summary>
		/// Begins an operation.
		/// </summary>
		/// <param name="op">The operation. It becomes the current operation - the last pushed onto stack.</param>
		public void BeginOperation(OperationBase op)
		{
			OperationStack.Push(op);
		}

		/// <summary>
		/// Begins parsing of a PDF object with the given name.
		/// </summary>
		/// <param name="parsedObjectType">The name of a PDF object being parsed.</param>
		/// <param name="srcPdfObject">Represents a source PDF object from which the converted object is to be parsed.</param>
		public void BeginParseValue(string parsedObjectType, IPdfObject srcPdfObject)
		{
			OperationStack.Push(new OperationParsePdfObject(parsedObjectType, PdfObjectInfo.Create(srcPdfObject)));
		}

		/// <summary>
		/// Begins parsing of a PDF object of the given type.
		/// </summary>
		/// <param name="parsedObjectType">The type of a PDF object being parsed.</param>
		/// <param name="srcPdfObject">Represents a source PDF object from which the converted object is to be parsed.</param>
		public void BeginParseValue(Type parsedObjectType, IPdfObject srcPdfObject)
		{
			BeginParseValue(parsedObjectType.FullName, srcPdfObject);
		}
		#endregion
		#region EndOperation
		/// <summary>
		/// Ends the most recent operation started by <see cref="BeginOperation(OperationBase)"/>.
		/// </summary>
		public void EndOperation()
		{
			// Calls have to pair with BeginOperation or BeginParseValue in LIFO order.
			OperationBase op = OperationStack.Pop();
			// An operation that never logged anything gets neither a begin nor an end entry.
			if (op.LoggingStarted)
			{
				// Find Operation Begin entry:
				int i = Items.Count - 1;
				// The scan walks back from the newest entry to this operation's begin entry. It
				// raises the begin entry's severity to the highest severity logged after it, or
				// Info if none. For example, if a Warning and an Error were logged inside the
				// operation, the begin entry becomes Error.
				LogEntrySeverity maxSeverity = LogEntrySeverity.Info;
				for (; i >= 0; i--)
				{
					LogEntryBase le = Items[i];
					// Begin entries are matched by operation reference. If the begin entry was
					// dropped by the size limit, the scan runs past the start and no severity is
					// updated.
					if (le is LogEntryOperationBegin opBegin && opBegin.Operation == op)
					{
						le.Severity = maxSeverity;
						break;
					}
					else
						maxSeverity = (LogEntrySeverity)Math.Max((int)maxSeverity, (int)le.Severity);
				}
				// The end entry is created with Info severity and goes through the same size
				// limit.
				AddItemCore(new LogEntryOperationEnd(op));
			}
		}
		#endregion

		#region AddItem
		/// <summary>
		/// Adds a log entry object.
		/// </summary>
		/// <param name="le">The log entry to add.</param>
		public void AddItem(LogEntryBase le)
		{
			// Begin entries are written lazily, only when something is actually logged inside an
			// operation.
			if (OperationStack.Count > 0)
			{
				int i = OperationStack.Count - 1;
				// Finds the topmost operation that has already started logging. Operations below
				// it are assumed to have started as well, as nesting requires.
				for (; i >= 0 && !OperationStack[i].LoggingStarted; i--) { }
				i++;
				// Emits begin entries, outermost first, for every operation above that point. For
				// example, with stack [A started, B, C], the entries are Begin B, Begin C, then
				// the item.
				for (; i < OperationStack.Count; i++)
				{
					AddItemCore(new LogEntryOperationBegin(OperationStack[i]));
					// Marked as started even when the size limit dropped the begin entry, so it is
					// never emitted twice.
					OperationStack[i].LoggingStarted = true;
				}
				AddItemCore(le);
			}
			else
			{
				AddItemCore(le);
			}
		}
		#endregion

		/// <summary>
		/// Loads a PDF log from a stream.
		/// </summary>
		/// <param name="stream">A stream to load the PDF log from.</param>
		/// <returns>The loaded PDF log.</returns>
		public static Log Load(Stream stream) => (Log)Serializer.Deserialize(stream, typeof(Log));

		/// <summary>
		/// Loads a PDF log from a file.
		/// </summary>
		/// <param name="fileName">The name of a file to load the PDF log from.</param>
		/// <returns>The loaded PDF log.</returns>
		public static Log Load(string fileName) => (Log)Serializer.Deserialize(fileName, typeof(Log));
	}

	/// <summary>
	/// The base class for log entries.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ClassSerialization(true)]
	public abstract class LogEntryBase
	{
		[XmlAttribute("Severity")]
		LogEntrySeverity _severity;

		/// <summary>
		/// Constructor for the serialization engine.
		/// </summary>
		internal LogEntryBase()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="severity">Severity level of the entry.</param>
		public LogEntryBase(LogEntrySeverity severity)
		{
			_severity = severity;
		}
		/// <summary>
		/// Compares the current log entry object with another one.
		/// </summary>
		/// <param name="other">A log entry object to compare with this instance.</param>
		/// <returns>
		/// True if this log entry object is the same as <paramref name="other"/>; 
		/// otherwise false.
		/// </returns>
		public virtual bool IsSame(LogEntryBase other)
		{
			// Types have to match exactly. A base-class entry never equals a derived one, even
			// when the shared fields agree.
			return other != null &&
				this.GetType() == other.GetType() &&
				this._severity == other._severity;
		}

        /// <summary>
        /// Compares the current log entry object with another one.
        /// </summary>
        /// <param name="v1">The first log entry object to compare.</param>
        /// <param name="v2">The second log entry object to compare.</param>
        /// <returns>
        /// True if the log entry objects are the same; otherwise false.
        /// </returns>
        public static bool IsSame(LogEntryBase v1, LogEntryBase v2)
        {
            if (v1 == null)
                return v2 == null;
            if (v2 == null)
                return false;
            return v1.IsSame(v2);
        }

        #region implementation

        /// <summary>
        /// Returns or sets the severity of the log entry.
        /// </summary>
        public LogEntrySeverity Severity
		{
			get => _severity;
			// Internal setter so EndOperation can raise the severity of begin entries after they
			// are created.
			internal set => _severity = value;
		}

        /// <summary>
        /// Returns the message of the log entry.
        /// </summary>
        public abstract string Message { get; }
        #endregion
    }

    /// <summary>
    /// A log entry.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LogEntry : LogEntryBase
	{
		[XmlAttribute("Message")]
		[System.ComponentModel.DefaultValue(null)]
		string _message;

		/// <summary>
		/// Constructor for serialization engine.
		/// </summary>
		internal LogEntry()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="severity">Severity level of the entry.</param>
		/// <param name="message">Arbitrary message of the entry.</param>
		public LogEntry(LogEntrySeverity severity, string message)
			: base(severity)
		{
			_message = message;
		}
		/// <summary>
		/// Compares the current log entry object with another one.
		/// </summary>
		/// <param name="other">A log entry object to compare with this instance.</param>
		/// <returns>
		/// True if this log entry object is the same as <paramref name="other"/>; 
		/// otherwise false.
		/// </returns>
		public override bool IsSame(LogEntryBase other)
		{
			if (base.IsSame(other))
			{
				if (other is LogEntry le)
					return this._message == le._message;
			}
			return false;
		}
		#region implementation
		/// <summary>
		/// Returns the message of the log entry.
		/// </summary>
		public override string Message => _message;
		#endregion
	}

    /// <summary>
    /// A log entry that takes stream position as a parameter.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LogEntryParser : LogEntry
	{
		[XmlAttribute("StreamPosition")]
		[System.ComponentModel.DefaultValue(0)]
		long _streamPosition;

		/// <summary>
		/// Constructor for serialization engine.
		/// </summary>
		internal LogEntryParser()
		{
		}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="severity">Severity level of the entry.</param>
        /// <param name="message">Arbitrary message of the entry.</param>
        public LogEntryParser(LogEntrySeverity severity, string message)
            : base(severity, message)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="severity">Severity level of the entry.</param>
        /// <param name="message">Arbitrary message of the entry.</param>
        /// <param name="streamPosition">Stream position that is associated with this entry.</param>
        public LogEntryParser(LogEntrySeverity severity, string message, long streamPosition)
            : base(severity, message)
		{
			// A position of 0 means no position. Message omits it, and it is left out of XML as
			// the default.
			_streamPosition = streamPosition;
		}

		/// <summary>
		/// Compares the current log entry object with another one.
		/// </summary>
		/// <param name="other">A log entry object to compare with this instance.</param>
		/// <returns>
		/// True if this log entry object is the same as <paramref name="other"/>; 
		/// otherwise false.
		/// </returns>
		public override bool IsSame(LogEntryBase other)
		{
			if (base.IsSame(other))
			{
				if (other is LogEntryParser le)
					return this._streamPosition == le._streamPosition;
			}
			return false;
		}
        #region implementation
        /// <summary>
        /// Stream position associated with this log entry.
        /// </summary>
        public long StreamPosition => _streamPosition;

        /// <summary>
        /// Returns the message of the log entry.
        /// </summary>
        public override string Message
        {
            get
            {
                // Appends the position on a new line only for positive values. For example, a
                // message "Bad token" at position 1024 reads "Bad token\r\nStream position: 1024".
                if (_streamPosition > 0)
                    return base.Message + "\r\nStream position: " + _streamPosition.ToString();
                else
                    return base.Message;
            }
        }
        #endregion
	}

    /// <summary>
    /// A log entry that takes an exception as a parameter.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LogEntryException : LogEntry
	{
		[XmlElement("Exception")]
		ExceptionInfo _exception;

		/// <summary>
		/// Constructor for serialization engine.
		/// </summary>
		internal LogEntryException()
		{
		}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="severity">Severity level of the entry.</param>
        /// <param name="exception">The exception associated with this log entry.</param>
        public LogEntryException(LogEntrySeverity severity, Exception exception) :
			base(severity, exception.Message)
		{
			// Message copies exception.Message, and ExceptionInfo keeps the exception details for
			// serialization and comparison.
			_exception = new ExceptionInfo(exception);
		}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="severity">Severity level of the entry.</param>
        /// <param name="message">Arbitrary message of the entry.</param>
        /// <param name="exception"> The exception associated with this log entry.</param>
        public LogEntryException(LogEntrySeverity severity, string message, Exception exception) :
			base(severity, message + "\r\n" + exception.Message)
		{
			// The caller's message comes first and the exception message follows on a new line.
			_exception = new ExceptionInfo(exception);
		}

		/// <summary>
		/// Constraction of a log entry with severity level Critical.
		/// </summary>
		/// <param name="exception"> The exception associated with this log entry.</param>
		public LogEntryException(Exception exception)
			: this(LogEntrySeverity.Critical, exception)
		{
		}

		/// <summary>
		/// Compares the current log entry object with another one.
		/// </summary>
		/// <param name="other">A log entry object to compare with this instance.</param>
		/// <returns>
		/// True if this log entry object is the same as <paramref name="other"/>; 
		/// otherwise false.
		/// </returns>
		public override bool IsSame(LogEntryBase other)
		{
			if (base.IsSame(other))
			{
				if (other is LogEntryException le)
					return ExceptionInfo.IsSame(this._exception, le._exception);
			}
			return false;
		}
        #region implementation
        /// <summary>
        /// The exception associated with this log entry.
        /// </summary>
        public ExceptionInfo Exception => _exception;
        #endregion
	}

    /// <summary>
    /// The base class for log entries that take operations as parameters.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class LogEntryOperation : LogEntryBase
	{
		[XmlElement("Operation")]
		OperationBase _operation;

		/// <summary>
		/// Constructor for the serialization engine.
		/// </summary>
		internal LogEntryOperation()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="operation">The operation that is the subject of the entry.</param>
		public LogEntryOperation(OperationBase operation)
			: base(LogEntrySeverity.Info)
		{
			// Operation entries start as Info. For a begin entry, EndOperation may later raise the
			// severity.
			_operation = operation;
		}

		/// <summary>
		/// Compares the current log entry object with another one.
		/// </summary>
		/// <param name="other">A log entry object to compare with this instance.</param>
		/// <returns>
		/// True if this log entry object is the same as <paramref name="other"/>; 
		/// otherwise false.
		/// </returns>
		public override bool IsSame(LogEntryBase other)
		{
			if (base.IsSame(other))
			{
				// Besides type and severity, only the operation is compared. The text comes from
				// the operation's Description.
				if (other is LogEntryOperation le)
					return OperationBase.IsSame(this._operation, le._operation);
			}
			return false;
		}
		#region implementation
		/// <summary>
		/// Returns the operation that is the subject of the entry.
		/// </summary>
		public OperationBase Operation => _operation;
		#endregion
	}
    /// <summary>
    /// A log entry of the beginning of an operation.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LogEntryOperationBegin : LogEntryOperation
	{
		/// <summary>
		/// Constructor for the serialization engine.
		/// </summary>
		internal LogEntryOperationBegin()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="operation">The operation that is the subject of the entry.</param>
		public LogEntryOperationBegin(OperationBase operation)
			: base(operation)
		{
		}

		#region implementation
		/// <summary>
		/// Returns the message of the log entry.
		/// </summary>
		public override string Message => "Begin. " + Operation.Description;
		#endregion
	}

	/// <summary>
	/// A log entry of the end of an operation.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LogEntryOperationEnd : LogEntryOperation
	{
		/// <summary>
		/// Constructor for the serialization engine.
		/// </summary>
		internal LogEntryOperationEnd()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="operation">The operation that is the subject of the entry.</param>
		public LogEntryOperationEnd(OperationBase operation)
			: base(operation)
		{
		}

		#region implementation
		/// <summary>
		/// Returns the message of the log entry.
		/// </summary>
		public override string Message => "End. " + Operation.Description;
		#endregion
	}

	/// <summary>
	/// A log entry of an error that occurs when the failure to resolve 
	/// the reference to a PDF object.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LogEntryFailedToResolveReference : LogEntryBase
	{
		[XmlAttribute("ObjID")]
		PdfObjID _objID;

		/// <summary>
		/// Constructor for the serialization engine.
		/// </summary>
		internal LogEntryFailedToResolveReference()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="objID">The ID of PDF object with unresolved reference.</param>
		public LogEntryFailedToResolveReference(PdfObjID objID)
			: base(LogEntrySeverity.Warning)
		{
			_objID = objID;
		}

		/// <summary>
		/// Compares the current log entry object with another one.
		/// </summary>
		/// <param name="other">A log entry object to compare with this instance.</param>
		/// <returns>
		/// True if this log entry object is the same as <paramref name="other"/>; 
		/// otherwise false.
		/// </returns>
		public override bool IsSame(LogEntryBase other)
		{
			if (base.IsSame(other))
			{
				// Object IDs are compared by value with ==.
				if (other is LogEntryFailedToResolveReference le)
					return this._objID == le._objID;
			}
			return false;
		}
        #region implementation
        /// <summary>
        /// Returns the ID of PDF object with unresolved reference.
        /// </summary>
        public PdfObjID ObjID => _objID;

		/// <summary>
		/// Returns the message of the log entry.
		/// </summary>
		public override string Message => 
			string.Format("Failed to resolve a reference to [{0}] PDF object.", _objID);
        #endregion

		/// <summary>
		/// Used by the serialization engine to serialize 'ObjID' property. False if ID is empty.
		/// </summary>
		protected bool ShouldSerializeObjID() => !_objID.IsEmpty();
	}

	/// <summary>
	/// A log entry of an error that occurs when an invalid PDF object encountered.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LogEntryInvalidPdfObject : LogEntryBase
	{
		[XmlAttribute("Message")]
		[System.ComponentModel.DefaultValue(null)]
		string _message;

		[XmlElement("PdfObjectInfo")]
		PdfObjectInfo _pdfObjectInfo = PdfObjectInfo.Null;

		/// <summary>
		/// Constructor for the serialization engine.
		/// </summary>
		internal LogEntryInvalidPdfObject()
		{
		}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pdfObjectInfo">Contains debug information about PDF object that has caused the error.</param>
        /// <param name="message">Arbitrary message of the entry.</param>
        public LogEntryInvalidPdfObject(PdfObjectInfo pdfObjectInfo, string message)
			: base(LogEntrySeverity.Warning)
		{
			_pdfObjectInfo = pdfObjectInfo;
			_message = message;
		}

		/// <summary>
		/// Used by the serialization engine to serialize 'ObjectInfo' property.
		/// </summary>
		/// <returns>True if the 'ObjectInfo' property should be serialized, otherwise false.</returns>
		protected bool ShouldSerializePdfObjectInfo()
		{
			// Skips both null and the PdfObjectInfo.Null sentinel, so entries without object info
			// write no element.
			return _pdfObjectInfo != null && _pdfObjectInfo != PdfObjectInfo.Null;
		}

        /// <summary>
        /// Creates a <see cref="LogEntryInvalidPdfObject"/> log entry for conversion error.
        /// </summary>
        /// <param name="ipo">PDF object that cannot be converted.</param>
        /// <param name="expectedType">Type of the value to convert PDF object to.</param>
        /// <returns>The log entry cantaining the information about the error.</returns>
        public static LogEntryInvalidPdfObject CantConvert(IPdfObject ipo, string expectedType)
        {
            PdfObjectInfo ipoInfo = PdfObjectInfo.Create(ipo);
            // The info is built once and used both as the stored value and in the formatted
            // message, so the two always describe the same object.
            return new LogEntryInvalidPdfObject(ipoInfo, string.Format(Strings.LogCantConvertIPdfObjectToValue,
                ipoInfo.ToString(), expectedType));
        }

        /// <summary>
        /// Creates a <see cref="LogEntryInvalidPdfObject"/> log entry for conversion error.
        /// </summary>
        /// <param name="ipo">PDF object that cannot be converted.</param>
        /// <param name="expectedType">Type of the value to convert PDF object to.</param>
        /// <returns>The log entry cantaining the information about the error.</returns>
        public static LogEntryInvalidPdfObject CantConvert(IPdfObject ipo, Type expectedType)
        {
            return CantConvert(ipo, expectedType.FullName);
        }

        /// <summary>
        /// Compares the current log entry object with another one.
        /// </summary>
        /// <param name="other">A log entry object to compare with this instance.</param>
        /// <returns>
        /// True if this log entry object is the same as <paramref name="other"/>; 
        /// otherwise false.
        /// </returns>
        public override bool IsSame(LogEntryBase other)
		{
			if (base.IsSame(other))
			{
				// The object info and the message both have to match. The info is compared through
				// ValueInfo.IsSame rather than by reference.
				if (other is LogEntryInvalidPdfObject le && ValueInfo.IsSame(this._pdfObjectInfo, le._pdfObjectInfo))
					return this._message == le._message;
			}
			return false;
		}
		#region implementation
		/// <summary>
		/// Returns the message of the log entry.
		/// </summary>
		public override string Message => _message;

		/// <summary>
		/// Returns the debug information about PDF object that has caused the error.
		/// </summary>
		public PdfObjectInfo PdfObjectInfo => _pdfObjectInfo;
		#endregion
	}

	/// <summary>
	/// Base class for log entries, which relate to invalid values that have been found in container objects.
	/// </summary>
	public abstract class LogEntryInvalidContainerElement : LogEntryInvalidPdfObject
	{
		[XmlAttribute("ContainerID")]
		private protected PdfObjID m_ContainerID;

		/// <summary>
		/// Constructor for the serialization engine.
		/// </summary>
		internal LogEntryInvalidContainerElement()
		{
		}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="containerID">PDF object ID of the container that contains the invalid value.</param>
        /// <param name="pdfObjectInfo">"Contains debug information about PDF object that has caused the error.</param>
        /// <param name="message">Arbitrary message of the entry.</param>
        public LogEntryInvalidContainerElement(PdfObjID containerID, PdfObjectInfo pdfObjectInfo, string message)
			: base(pdfObjectInfo, message)
		{
			m_ContainerID = containerID;
		}
		/// <summary>
		/// Used by the serialization engine to serialize 'ContainerID' property. False if ID is empty.
		/// </summary>
		protected bool ShouldSerializeContainerID() => !m_ContainerID.IsEmpty();

        /// <summary>
        /// Compares the current log entry object with another one.
        /// </summary>
        /// <param name="other">A log entry object to compare with this instance.</param>
        /// <returns>
        /// True if this log entry object is the same as <paramref name="other"/>; 
        /// otherwise false.
        /// </returns>
        public override bool IsSame(LogEntryBase other)
		{
			if (base.IsSame(other))
			{
				// The container ID is compared after everything the base compares, including
				// message and object info.
				if (other is LogEntryInvalidContainerElement le)
					return this.m_ContainerID == le.m_ContainerID;
			}
			return false;
		}
	}

    /// <summary>
    /// A log entry of an error that occurs when a dictionary property  has an invalid value.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LogEntryInvalidDictProp : LogEntryInvalidContainerElement
	{
		[XmlAttribute("PropName")]
		PdfName _propName;

		/// <summary>
		/// Constructor for the serialization engine.
		/// </summary>
		internal LogEntryInvalidDictProp()
		{
		}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dictID">ID of the dictionary with unresolved reference.</param>
        /// <param name="propName">Name of the dictionary property with unresolved reference.</param>
        /// <param name="propValue">Contains debug information about PDF object that has the invalid value.</param>
        /// <param name="message">Arbitrary message of the entry.</param>
        public LogEntryInvalidDictProp(PdfObjID dictID, PdfName propName, PdfObjectInfo propValue,
			string message) : base(dictID, propValue, message)
		{
			_propName = propName;
		}

        /// <summary>
        /// Creates <see cref="LogEntryInvalidDictProp"/> log entry about a conversion error.
        /// </summary>
        /// <param name="dictID">ID of the dictionary with invalid value.</param>
        /// <param name="propName">Name of the dictionary property with invalid value.</param>
        /// <param name="propValue">PDF object that has an invalid value.</param>
        /// <param name="expectedType">Type of the converted value that caused the error.</param>
        /// <returns>Created log entry.</returns>
        public static LogEntryInvalidDictProp CantConvertDictProp(PdfObjID dictID, PdfName propName, IPdfObject propValue,
			string expectedType)
		{
			PdfObjectInfo propValueInfo = PdfObjectInfo.Create(propValue);
			// The property value's info is stored as the entry's object info, so PropValueInfo and
			// PdfObjectInfo return the same object.
			return new LogEntryInvalidDictProp(
				dictID, propName, propValueInfo,
				string.Format(Strings.LogCantConvertDictProp, propName, dictID, propValueInfo.ToString(), expectedType)
				);
		}

        /// <summary>
        /// Creates <see cref="LogEntryInvalidDictProp"/> log entry about a conversion error.
        /// </summary>
        /// <param name="dictID">ID of the dictionary with invalid value.</param>
        /// <param name="propName">Name of the dictionary property with invalid value.</param>
        /// <param name="propValue">PDF object that has an invalid value.</param>
        /// <param name="expectedType">Type of the converted value that caused the error.</param>
        /// <returns>Created log entry.</returns>
        public static LogEntryInvalidDictProp CantConvertDictProp(PdfObjID dictID, PdfName propName, IPdfObject propValue,
			Type expectedType)
		{
			return CantConvertDictProp(dictID, propName, propValue, expectedType.FullName);
		}

        /// <summary>
        /// Compares the current log entry object with another one.
        /// </summary>
        /// <param name="other">A log entry object to compare with this instance.</param>
        /// <returns>
        /// True if this log entry object is the same as <paramref name="other"/>; 
        /// otherwise false.
        /// </returns>
        public override bool IsSame(LogEntryBase other)
		{
			if (base.IsSame(other))
			{
				// Adds the property name to the comparison. The dictionary ID is already compared
				// as the container ID.
				if (other is LogEntryInvalidDictProp le)
					return this._propName == le._propName;
			}
			return false;
		}
        #region implementation
        /// <summary>
        /// Returns the name of the dictionary property with invalid value.
        /// </summary>
        public PdfName PropName => _propName;

        /// <summary>
        /// Return the debug information about dictionary property's value with unresolved reference.
        /// </summary>
        public PdfObjectInfo PropValueInfo => PdfObjectInfo;

        /// <summary>
        /// Returns the ID of dictionary.
        /// </summary>
        public PdfObjID DictID => m_ContainerID;
        #endregion
	}
}
