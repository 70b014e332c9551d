using System;
using System.Runtime.Serialization;

using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder
{
    /// <summary>
    /// The exception that is thrown when a spreadsheet file cannot be created.
    /// </summary>
    [Serializable]
    public class SpreadBuilderException : System.ApplicationException
    {
        /// <summary>
        /// See <see cref="System.ApplicationException">System.ApplicationException</see>.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public SpreadBuilderException(string message, Exception innerException) : base(message, innerException)
        {

        }
        /// <summary>
        /// See <see cref="System.ApplicationException">System.ApplicationException</see>.            
        /// </summary>
        /// <param name="message"></param>
        public SpreadBuilderException(string message) : base(message)
        {

        }
        /// <summary>
        /// Serializable constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected SpreadBuilderException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        /// <summary>
        /// Parameterless form leaves the message to the ApplicationException default.
        /// </summary>
        public SpreadBuilderException()
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when a spreadsheet file cannot be created because the password provided is invalid.
    /// </summary>
    [Serializable]
    public class InvalidPasswordException : SpreadBuilderException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public InvalidPasswordException(string message)
              : base(message)
        {
        }
        /// <summary>
        /// Serializable constructor
        /// </summary>
        public InvalidPasswordException() : this(Resources.Exception_Default_InvalidPassword)
        {
        }
        /// <summary>
        /// Serializable constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected InvalidPasswordException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when an attempt is made to set the number of columns, or access a column, that exceeds the maximum number of columns supported.
    /// </summary>
    [Serializable]
    public class ColumnCountOutOfRangeException : SpreadBuilderException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public ColumnCountOutOfRangeException(string message) : base(message)
        {
        }
        /// <summary>
        /// Serializable constructor
        /// </summary>
        public ColumnCountOutOfRangeException() : this(Resources.Exception_Default_WorksheetSizeLimit)
        {
        }
        /// <summary>
        /// Serializable constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ColumnCountOutOfRangeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// The exception that is thrown when an attempt is made to set the number of rows, or access a row, that exceeds the maximum number of rows supported.
    /// </summary>
    [Serializable]
    public class RowCountOutOfRangeException : SpreadBuilderException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public RowCountOutOfRangeException(string message) : base(message)
        {
        }
        /// <summary>
        /// Serializable constructor
        /// </summary>
        public RowCountOutOfRangeException() : this(Resources.Exception_Default_WorksheetSizeLimit)
        {
        }
        /// <summary>
        /// Serializable constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected RowCountOutOfRangeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception represents error
    /// </summary>
    [Serializable]
    public class NoDDSheetsException : SpreadBuilderException
    {
        /// <summary>
        /// NoDDSheetsException constructor
        /// </summary>
        public NoDDSheetsException()
           : base()
        {
        }
        /// <summary>
        /// Serializable constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected NoDDSheetsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        /// <summary>
        /// Overriden string property
        /// </summary>
        public override string Message => "There must be at least one sheet in the Workbook.Sheets collection.";
    }

    /// <summary>
    /// Exception represents error
    /// </summary>
    [Serializable]
    public class VersionNotImplementedException : SpreadBuilderException
    {
        /// <summary>
        /// Exception constructor
        /// </summary>
        /// <param name="message">message</param>
        public VersionNotImplementedException(string message) : base(message)
        {
        }
        /// <summary>
        /// Exception constructor
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="innerException">inner exception</param>
        public VersionNotImplementedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// Serializable constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected VersionNotImplementedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        /// <summary>
        /// Overriden string property
        /// </summary>
        public override string Message => base.Message;
    }

    /// <summary>
    /// Exception represents failure of compression operation.
    /// </summary>
    [Serializable]
    public class CompressionException : SpreadBuilderException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CompressionException() : base()
        {
        }
        /// <summary>
        /// Message constructor.
        /// </summary>
        /// <param name="sMessage">The message.</param>
        public CompressionException(string sMessage) : base(sMessage)
        {
        }
        /// <summary>
        /// Inner exception constructor.
        /// </summary>
        /// <param name="sMessage">The message.</param>
        /// <param name="oInnerException">The inner exception.</param>
        public CompressionException(string sMessage, Exception oInnerException) : base(sMessage, oInnerException)
        {
        }
        /// <summary>
        /// Serializable constructor
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected CompressionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
    }

    /// <summary>
    /// The exception that is thrown when an attempt is made to add a sheet with a name that is the same as a name of a sheet that already exists in the <see cref="DDSheets"/> collection.
    /// </summary>
    public class DDSheetNameAlreadyExistsException : ArgumentException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DDSheetNameAlreadyExistsException() : base("A sheet with the specified name already exists in the collection.") { }
    }

    /// <summary>
    /// Thrown for a sheet name that is not allowed. Like DDSheetNameAlreadyExistsException, it
    /// derives from ArgumentException, so callers catching SpreadBuilderException will not catch
    /// it.
    /// </summary>
    public class InvalidDDSheetNameException : ArgumentException
    {
        /// <summary>
        /// paramName names the offending argument; the message comes from resources either way.
        /// </summary>
        public InvalidDDSheetNameException(string paramName) : base(Resources.Exception_InvalidSheetName, paramName) { }
        public InvalidDDSheetNameException() : base(Resources.Exception_InvalidSheetName) { }
    }
}
