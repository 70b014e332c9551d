namespace GrapeCity.QuaveRen.Imports.Crystal
{
	/// <summary>
	/// Represents an import message.
	/// </summary>
	internal sealed class ImportMessage
	{
		/// <summary>
		/// Both fields are set only in the constructor, so a message cannot change after it is
		/// created.
		/// </summary>
		private readonly MessageSeverity _severity;
		private readonly string _message;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportMessage"/> class.
		/// </summary>
		/// <param name="severity">The message severity.</param>
		/// <param name="message">The message text.</param>
		public ImportMessage(MessageSeverity severity, string message)
		{
			_severity = severity;
			_message = message;
		}

		/// <summary>
		/// Gets the import message severity.
		/// </summary>
		/// <value>One of the <see cref="MessageSeverity"/> enumeration values.</value>
		public MessageSeverity Severity
		{
			get { return _severity; }
		}

		/// <summary>
		/// Gets the message text.
		/// </summary>
		/// <value>The message text.</value>
		public string Message
		{
			get { return _message; }
		}
	}
}
