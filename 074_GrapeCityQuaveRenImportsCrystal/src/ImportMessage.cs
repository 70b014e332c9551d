/*
 * Immutable pairing of an import message's severity with its text; both are set once by the
 * constructor and only read afterwards.
 */
namespace GrapeCity.QuaveRen.Imports.Crystal
{
	internal sealed class ImportMessage
	{
		private readonly MessageSeverity _severity;
		private readonly string _message;

		public ImportMessage(MessageSeverity severity, string message)
		{
			this._severity = severity;
			this._message = message;
		}

		public MessageSeverity Severity
		{
			get { return _severity; }
		}

		public string Message
		{
			get { return _message; }
		}
	}
}
