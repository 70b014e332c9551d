using System;

namespace GrapeCity.QuaveRen.AR.Data
{
	/// <summary>
	/// Exception thrown when a data source error occurs.
	/// </summary>
	public class DataSourceException : Exception
	{
		/// <summary>
		/// Error codes
		/// </summary>
		public enum Codes
		{
			General,
			UnableToCreateConnection,
			UnableToOpenConnection,
			ExecuteQueryError,
			InvalidConnectionString,
			UnableToCreateCommand,
			UnableToRetreiveSchema,
			SchemaProviderUnavaliable,
		}

		/// <summary>
		/// The error code could be located with.
		/// </summary>
		public Codes Code
		{
			get;
			private set;
		}

		/// <summary>
		/// Initializes the object.
		/// </summary>
		/// <param name="message">The error message text.</param>
		public DataSourceException(string message) : base (message)
		{
			// Exceptions built from a message alone always carry the General code.
			Code = Codes.General;
		}

		/// <summary>
		/// Initializes the object.
		/// </summary>
		/// <param name="code">The error code.</param>
		public DataSourceException(Codes code)
		{
			// No message is set here, so Message falls back to the default text of Exception.
			Code = code;
		}

		/// <summary>
		/// Initializes the object.
		/// </summary>
		/// <param name="code">The error code.</param>
		/// <param name="message">The error message text.</param>
		public DataSourceException(Codes code, string message) : base(message)
		{
			Code = code;
		}

		/// <summary>
		/// Initializes the object.
		/// </summary>
		/// <param name="code">The error code.</param>
		/// <param name="innerException">The exception that occured.</param>
		public DataSourceException (Codes code, Exception innerException) : base(innerException.Message, innerException)
		{
			Code = code;
		}
	}
}
