namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;

	/// <summary>
	/// Represents the validation entry.
	/// </summary>
	public sealed class ValidationEntry
	{
		#region Fields (4)

		private Severity _severity;
		private Exception _exception;
		/// <summary>
		/// The component or other object the entry was reported for. Overlap entries set it to the
		/// item on top.
		/// </summary>
		private object _owner;
		/// <summary>
		/// This initializer is overwritten by both constructors, so Message is null whenever a
		/// caller passes null.
		/// </summary>
		private string _message = string.Empty;
		#endregion Fields

		#region Constructors (2)

		/// <summary>
		/// Initializes a new instance of the <see cref="GrapeCity.QuaveRen.PageReportModel.ValidationEntry"/> class.
		/// </summary>
		/// <param name="severity">The entry severity.</param>
		/// <param name="message">The error message.</param>
		/// <param name="owner">The entry owner.</param>
		public ValidationEntry(Severity severity, string message, object owner)
		{
			_severity = severity;
			_message = message;
			_owner = owner;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GrapeCity.QuaveRen.PageReportModel.ValidationEntry"/> class.
		/// </summary>
		/// <param name="severity">The entry severity.</param>
		/// <param name="message">The error message.</param>
		/// <param name="exception">The exception that caused the error.</param>
		/// <param name="owner">The owner of the entry.</param>
		public ValidationEntry(Severity severity, string message, Exception exception, object owner)
		{
			// Unlike the three-argument constructor, this one records an exception. Validator
			// rethrows that exception at runtime when the entry's severity is Error.
			_severity = severity;
			_message = message;
			_exception = exception;
			_owner = owner;
		}
		#endregion Constructors

		#region Properties (4)

		/// <summary>
		/// Gets the entry severity.
		/// </summary>
		/// <value>The entry severity.</value>
		public Severity Severity
		{
			get
			{
				return _severity;
			}
		}

		/// <summary>
		/// Gets the exception. 
		/// </summary>
		/// <value>The exception that caused the error.</value>
		public Exception Exception
		{
			get
			{
				return _exception;
			}
		}

		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <value>The message.</value>
		public string Message
		{
			get
			{
				return _message;
			}
		}

		/// <summary>
		/// Gets the owner.
		/// </summary>
		/// <value>The owner.</value>
		public object Owner
		{
			get
			{
				return _owner;
			}
		}
		#endregion Properties
	}
}
