using System;
namespace GrapeCity.QuaveRen.Web.Internal
{
	internal class WebRequestException : ApplicationException
	{
		/// <summary>
		/// Initializes a new instance of the WebRequestException class.
		/// </summary>
		public WebRequestException() : base("") {}
		/// <summary>
		/// Initializes a new instance of the WebRequestException class with a specified error message.
		/// </summary>
		public WebRequestException(string message) : base(message) {}
		/// <summary>
		/// Initializes a new instance of the WebRequestException class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		public WebRequestException(string message, System.Exception innerException) : base(message, innerException) {}
	}
}
