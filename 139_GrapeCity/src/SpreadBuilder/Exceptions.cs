using System;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.SpreadBuilder.Compression;

namespace GrapeCity.SpreadBuilder
{
	/// <summary>
	/// Defines the exception that is thrown when a error in the SpreadBuilder controller occurs
	/// </summary>
	[Serializable]
	public class SpreadBuilderException : ApplicationException
	{
        /// <summary>
		/// Construct SpreadBuilderException :
		/// </summary>
		public SpreadBuilderException(string message, Exception innerException) : base(message, innerException) {}
		/// <summary>
		/// Construct SpreadBuilderException :
		/// </summary>
		public SpreadBuilderException(string message) : base(message) { }

        /// <summary>
		/// constructs SpreadBuilderException
		/// </summary>
        protected SpreadBuilderException(SerializationInfo info, StreamingContext context)
			: base(info, context) {}
		
		/// <summary>
		/// Constructs SpreadBuilderException
		/// </summary>
		public SpreadBuilderException() {}
    }

    /// <summary>
    /// Defines the exception that is thrown when a password is invalid
    /// </summary>
    [Serializable]
    public class InvalidPasswordException : SpreadBuilderException
    {
        /// <summary>
        /// Construct InvalidPasswordException :
        /// </summary>
        public InvalidPasswordException(string message) : base(message) { }

        /// <summary>
        /// Constructs InvalidPasswordException
        /// </summary>
        public InvalidPasswordException() : this(Resources.LocalizedText46) { }

        /// <summary>
        /// constructs InvalidPasswordException
        /// </summary>
        protected InvalidPasswordException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

	/// <summary>
	/// An exception for out of range column counts
	/// </summary>
	[Serializable]
	public class ColumnCountOutOfRangeException : SpreadBuilderException
	{
		/// <summary>
		/// Constructs the exception with a message
		/// </summary>
		public ColumnCountOutOfRangeException( string message ) : base( message ) {}
		/// <summary>
		/// Default constructed exception
		/// </summary>
		public ColumnCountOutOfRangeException() : this( Resources.LocalizedText47 ) {}
        /// <summary>
		/// Serialization constructor
		/// </summary>
        protected ColumnCountOutOfRangeException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
	}

	/// <summary>
	/// An exception for out of bounds row count exceptions
	/// </summary>
	[Serializable]
	public class RowCountOutOfRangeException : SpreadBuilderException
	{
		/// <summary>
		/// Constructs the exception with a message
		/// </summary>
		public RowCountOutOfRangeException( string message ) : base( message ) {}
		
        /// <summary>
        /// default constructed exception
        /// </summary>
        public RowCountOutOfRangeException() : this( Resources.LocalizedText47 ) {}

        /// <summary>
        /// Serialization constructor
        /// </summary>
        protected RowCountOutOfRangeException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

    /// <summary>
    /// Exception providing information about the absence of DD sheets in the file.
    /// </summary>
    [Serializable]
	public class NoDDSheetsException : SpreadBuilderException
	{
		/// <summary>
		/// The message comes from the Message override, not from the base constructor.
		/// </summary>
		public NoDDSheetsException() : base() { }
	/// <summary>
		/// Serialization constructor
		/// </summary>
	protected NoDDSheetsException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

		/// <summary>
		/// Every instance reports this same resource string, whatever text was passed at
		/// construction.
		/// </summary>
		public override string Message
		{
			get
			{
				return ResourceStrings.GetString(12433);
			}
		}
	}

	/// <summary>
	/// Errors raised for functionality which is currently not implemented in the current version
	/// of the product.
	/// </summary>
	[Serializable]
	public class VersionNotImplementedException : SpreadBuilderException
	{
		/// <summary>
		/// Constructs the exception with a message
		/// </summary>
		public VersionNotImplementedException( string message ) : base(message) {}
		/// <summary>
		/// Constructs the exception with a message and an inner exception
		/// </summary>
		public VersionNotImplementedException( string message, Exception innerException ) : base( message, innerException ) {}
        /// <summary>
		/// Serialization constructor
		/// </summary>
        protected VersionNotImplementedException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

		/// <summary>
		/// Gets a message indicating functionality which isn't available in the current version of the product.
		/// </summary>
		public override string Message
		{
			// Any message given to the constructors is hidden by this fixed resource text, though
			// Exception.Message still receives the original through serialization.
			get
			{
				return ResourceStrings.GetString(12579);
			}
		}
	}

	/// <summary>
	/// Errors raised for problems compressing streams.
	/// </summary>
	[Serializable]
	public class CompressionException : SpreadBuilderException
	{
		/// <summary>
		/// default constructed exception
		/// </summary>
		public CompressionException()
		{
		}

		/// <summary>
		/// Constructs the exception with a message
		/// </summary>
		public CompressionException(string sMessage) : base(sMessage)
		{
		}

		/// <summary>
		/// Constructs the exception with a message and an inner exception
		/// </summary>
		public CompressionException(string sMessage, Exception oInnerException) : base(sMessage, oInnerException)
		{
		}

        /// <summary>
		/// Serialization constructor
		/// </summary>
        protected CompressionException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
	}

	/// <summary>
	/// Defines the exception that is thrown when attempting to create a DD sheet
	/// with a name which already exists in the SpreadSheet
	/// </summary>
	public class DDSheetNameAlreadyExistsException :	ArgumentException
	{
		/// <summary>
		/// default constructed exception
		/// </summary>
		public DDSheetNameAlreadyExistsException() : base(ResourceStrings.GetString(12795))
		{}
	}

	/// <summary>
	/// Defines the exception that is thrown when specifying an invalid DD Sheet name
	/// </summary>
	public class InvalidDDSheetNameException :	ArgumentException
	{
		/// <summary>
		/// Constructs the exception for the given parameter name
		/// </summary>
		public InvalidDDSheetNameException(string paramName) : base(Resources.LocalizedText50, paramName)
		{}
		/// <summary>
		/// default constructed exception
		/// </summary>
		public InvalidDDSheetNameException() : base(Resources.LocalizedText50)
		{}
	}
}
