namespace GrapeCity.QuaveRen.Imports.Crystal
{
	/// <summary>
	/// Represents a Crystal Report import message.
	/// </summary>
	internal sealed class ImportMessage
	{
		/// <summary>
		/// Both fields are set only in the constructor, so an ImportMessage never changes after it
		/// is built.
		/// </summary>
		private readonly MessageSeverity _severity;
		private readonly string _message;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportMessage"/> class
		/// with specified severity and a message text.
		/// </summary>
		/// <param name="severity">The message severity.</param>
		/// <param name="message">The message text.</param>
		public ImportMessage(MessageSeverity severity, string message)
		{
			_severity = severity;
			// The message is stored as given, with no null check.
			_message = message;
		}

		/// <summary>
		/// Gets a <see cref="Severity"/> of this message.
		/// </summary>
		public MessageSeverity Severity
		{
			get { return _severity; }
		}

		/// <summary>
		/// Gets a text of this message.
		/// </summary>
		public string Message
		{
			get { return _message; }
		}
	}
}
