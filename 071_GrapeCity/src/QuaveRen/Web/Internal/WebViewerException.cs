using System;
namespace GrapeCity.QuaveRen.Web.Internal
{
	internal class WebViewerException : ApplicationException
	{
		/// <summary>
		/// Initializes a new instance of the WebViewerException class.
		/// </summary>
		public WebViewerException() : base("") {}
		/// <summary>
		/// Initializes a new instance of the WebViewerException class with a specified error message.
		/// </summary>
		public WebViewerException(string message) : base(message) {}
		/// <summary>
		/// Initializes a new instance of the WebViewerException class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		public WebViewerException(string message, System.Exception innerException) : base(message, innerException) {}
	}
}
