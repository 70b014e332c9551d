using System;
using System.Xml;
using System.Security.Permissions;

namespace C1.Win.C1Themes.Serialization
{
	/// <summary>
	/// Represents an exception that occurs during XML serialization or deserialization.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class SerializerException : Exception
	{
		/// <summary>
		/// Both values use -1 to mean "unknown"; the message-only constructor and readers without
		/// line info leave them at -1.
		/// </summary>
		private int _lineNumber, _linePosition;


		/// <summary>
		/// Initializes a new instance of the <see cref="SerializerException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="lineNumber">The one-based index of the line where the error occurred.</param>
		/// <param name="linePosition">The one-based position within the line where the error occurred.</param>
		/// <param name="innerException">A reference to the inner exception that is the cause of this exception.</param>
		public SerializerException(string message, int lineNumber, int linePosition, Exception innerException) : base(message, innerException)
		{
			// The values are stored as given, with no check that they are one-based or positive.
			_lineNumber = lineNumber;
			_linePosition = linePosition;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializerException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="lineNumber">The one-based index of the line where the error occurred.</param>
		/// <param name="linePosition">The one-based position within the line where the error occurred.</param>
		public SerializerException(string message, int lineNumber, int linePosition) : this(message, lineNumber, linePosition, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializerException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public SerializerException(string message) : this(message, -1, -1, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializerException"/> class with the specified reader's current position.
		/// </summary>
		/// <param name="reader">XmlTextReader</param>
		public SerializerException(XmlReader reader) : this(System.String.Format(DesignStrings.Utils.InvalidXmlContent, Utils.Utils.GetXmlReaderPosition(reader)), reader) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializerException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="reader">The specified reader.</param>
		internal SerializerException(string message, XmlReader reader) : this(message, -1, -1, null)
		{
			// Only XmlTextReader exposes line information here; any other XmlReader leaves both
			// values at -1 as set by the chained constructor.
			var textReader = reader as XmlTextReader;
			if (textReader != null)
			{
				// LineNumber and LinePosition are overwritten after the chained constructor has
				// stored -1, so the order of the base call and this body matters.
				_lineNumber = textReader.LineNumber;
				_linePosition = textReader.LinePosition;
			}
		}

		/// <summary>
		/// Gets the one-based line number at which the exception occurred. -1 if this value is not available.
		/// </summary>
		public int LineNumber
		{
			get { return _lineNumber; }
		}

		/// <summary>
		/// Gets the one-based line position at which the exception occurred.
		/// </summary>
		public int LinePosition
		{
			// Like LineNumber, this is -1 when no position was available, for example when the
			// exception was built from a message alone.
			get { return _linePosition; }
		}
	}
}
