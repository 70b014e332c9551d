using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// The exception that is thrown when boolean expression can not be converted in failed validation type.
	/// </summary>
	[Serializable]
	public class InvalidBooleanExpressionException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the InvalidBooleanExpressionException class.
		/// </summary>
		public InvalidBooleanExpressionException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the InvalidBooleanExpressionException class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public InvalidBooleanExpressionException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the InvalidBooleanExpressionException class with a specified error message and a reference to the inner exception that is the cause of this exception
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not null, the current exception is raised in a catch block that handles the inner exception.</param>
		public InvalidBooleanExpressionException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the InvalidBooleanExpressionException class with serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected InvalidBooleanExpressionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The exception that is thrown when length is invalid.
	/// </summary>
	[Serializable]
	public class InvalidLengthException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the InvalidLengthException class.
		/// </summary>
		public InvalidLengthException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the InvalidLengthException class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public InvalidLengthException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the InvalidLengthException class with a specified error message and a reference to the inner exception that is the cause of this exception
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not null, the current exception is raised in a catch block that handles the inner exception.</param>
		public InvalidLengthException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the InvalidLengthException class with serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected InvalidLengthException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
