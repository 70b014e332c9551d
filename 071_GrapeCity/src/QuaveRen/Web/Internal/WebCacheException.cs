using System;
namespace GrapeCity.QuaveRen.Web.Internal
{
	internal class WebCacheException : ApplicationException
	{
		/// <summary>
		/// Initializes a new instance of the WebCacheException class.
		/// </summary>
		public WebCacheException() : base(Resources.Errors_WebCache) {}
		/// <summary>
		/// Initializes a new instance of the WebCacheException class with a specified error message.
		/// </summary>
		public WebCacheException(string message) : base(message) {}
		/// <summary>
		/// Initializes a new instance of the WebCacheException class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		public WebCacheException(string message, System.Exception innerException) : base(message, innerException) {}
	}
}
