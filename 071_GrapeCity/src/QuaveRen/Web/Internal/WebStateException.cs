using System;
namespace GrapeCity.QuaveRen.Web.Internal
{
	internal class WebStateException : ApplicationException
	{
		/// <summary>
		/// Initializes a new instance of the WebStateException class.
		/// </summary>
		public WebStateException() : base("") {}
		/// <summary>
		/// Initializes a new instance of the WebStateException class with a specified error message.
		/// </summary>
		public WebStateException(string message) : base(message) {}
		/// <summary>
		/// Initializes a new instance of the WebStateException class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		public WebStateException(string message, System.Exception innerException) : base(message, innerException) {}
	}
}
