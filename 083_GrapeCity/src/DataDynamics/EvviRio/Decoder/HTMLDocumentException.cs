using System;
using System.Text;

namespace DataDynamics.EvviRio.Decoder
{
	/// <summary>
	/// Exception class for HTML Document errors.
	/// </summary>
	internal class HTMLDocumentException : Exception
	{
		/// <summary>
		/// Raised for errors found while decoding an HTML document.
		/// </summary>
		public HTMLDocumentException(string message) : base(message)
		{
		}

		public HTMLDocumentException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
