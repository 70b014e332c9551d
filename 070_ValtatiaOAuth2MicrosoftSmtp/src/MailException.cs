using System;
namespace Valtatia.OAuth2.Microsoft.Smtp
{
	/// <summary>
	/// This class represents the exceptions that happen while handling mail.
	/// <para>
	/// Use this class to differentiate mail exceptions from other program exceptions and thereby be able to give the apropriate errors.
	/// </para>
	/// </summary>
	public class MailException : Exception
	{
		/// <summary>
		/// Constructs a MailException with a specified error message.
		/// </summary>
		/// <param name="strMessage">A String that describes the error.</param>
		public MailException(String strMessage) : base(strMessage) { }

		/// <summary>
		/// Constructs a MailException with a specified error
		/// message and a reference to the inner exception that is the cause of this MailException.
		/// </summary>
		/// <param name="strMessage">A string the describes the error known.</param>
		/// <param name="eInnerException">A reference to the inner exception.</param>
		public MailException(String strMessage, Exception eInnerException) : base(strMessage, eInnerException) { }
	}
}
