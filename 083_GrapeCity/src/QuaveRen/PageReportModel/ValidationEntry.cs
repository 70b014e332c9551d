/*
 * Immutable record of one validation finding: its severity, message, optional exception and the
 * object it concerns.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class ValidationEntry
	{
		private readonly Severity _severity;
		private readonly string _message = String.Empty;
		private readonly Exception _exception;
		private readonly object _owner;

		/// <summary>
		/// Leaves Exception null. The message field's empty default is replaced by the argument,
		/// even when that argument is null.
		/// </summary>
		public ValidationEntry(Severity severity, string message, object owner)
		{
			this._severity = severity;
			this._message = message;
			this._owner = owner;
		}

		public ValidationEntry(Severity severity, string message, Exception exception, object owner)
		{
			this._severity = severity;
			this._message = message;
			this._exception = exception;
			this._owner = owner;
		}

		public Severity Severity
		{
			get { return _severity; }
		}

		public Exception Exception
		{
			get { return _exception; }
		}

		public string Message
		{
			get { return _message; }
		}

		public object Owner
		{
			get { return _owner; }
		}
	}
}
