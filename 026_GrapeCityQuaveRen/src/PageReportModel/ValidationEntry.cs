using System;
using System.Extensions.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a validation entry.
	/// </summary>
	public sealed class ValidationEntry
	{
		#region Properties
		/// <summary>
		/// Gets the validation entry severity.
		/// </summary>
		/// <value>The severity.</value>
		public Severity Severity => _severity;

		/// <summary>
		/// Gets the exception.
		/// </summary>
		/// <value>The exception.</value>
		public Exception Exception => _exception;

		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <value>The message.</value>
		public string Message => _message;

        /// <summary>
        /// Gets the owner of the entry (usually the component).
        /// </summary>
        /// <value></value>
        public object Owner => _owner;
        #endregion

        #region Fields
        readonly Severity _severity;
		readonly Exception _exception;
		/// <summary>
		/// Both constructors overwrite this default with the argument, so Message is null whenever
		/// the caller passes null.
		/// </summary>
		readonly string _message = string.Empty;
        #endregion

		/// <summary>
		/// Initializes an instance of the <see cref="ValidationEntry"/> class.
		/// </summary>
		/// <param name="severity">The severity.</param>
		/// <param name="message">The message.</param>
		/// <param name="owner">The owner.</param>
		public ValidationEntry(Severity severity, string message, object owner)
		{
			// This overload leaves Exception null. Standard-mode validation throws the Exception
			// of the first Error entry, so Error entries normally carry one.
			_severity = severity;
			_message = message;
		    _owner = owner;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ValidationEntry"/> class.
		/// </summary>
		/// <param name="severity">The severity.</param>
		/// <param name="message">The message.</param>
		/// <param name="exception">The exception.</param>
		/// <param name="owner">The owner.</param>
		public ValidationEntry(Severity severity, string message, Exception exception, object owner)
		{
			// The owner is kept only as a reference to whatever produced the entry. For overlap
			// notices it is the report item with the lower ZIndex.
			_severity = severity;
			_message = message;
			_exception = exception;
            _owner = owner;

		}

        /// <summary>
        /// A reference to the object
        /// </summary>
        private readonly object _owner;

    }
}
