using System;

namespace Valtatia.OAuth2.Core
{
	/// <summary>
	/// Exception class to throw errors during the OAuth2 process
	/// </summary>
	public class OAuth2Exception : Exception
	{
		/// <summary>
		/// Constructor for OAuth2Exception
		/// </summary>
		/// <param name="strMessage">
		/// A <see cref="System.String"/> message to pass with the exception
		/// </param>
		public OAuth2Exception(String strMessage) :
			base(strMessage)
		{
		}

		/// <summary>
		/// Wraps the underlying cause so callers can inspect it through InnerException, keeping its
		/// original stack trace.
		/// </summary>
		public OAuth2Exception(String strMessage, Exception eInnerException) :
			base(strMessage, eInnerException)
		{
		}
	}
}
