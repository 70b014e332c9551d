using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Represents a base Exception class for reporting engine exceptions.
	/// </summary>
	[Serializable]
	public class ReportException : ApplicationException
	{
		public ReportException()
		{
			// Every public constructor seeds the code with InvalidReport, so ErrorCode reads a
			// valid value until it is set.
			this.Data["ErrorCode"] = ReportProcessingError.InvalidReport.ToString();
		}

		public ReportException(string message): base(message)
		{
			this.Data["ErrorCode"] = ReportProcessingError.InvalidReport.ToString();
		}

		public ReportException(string message, Exception innerException) : 
			base(message, innerException)
		{
			this.Data["ErrorCode"] = ReportProcessingError.InvalidReport.ToString();
		}

		/// <summary>
		/// This constructor adds no default code; the code comes back only if it was in the
		/// serialized Data.
		/// </summary>
		protected ReportException(SerializationInfo info, StreamingContext context) :
			base(info, context) { }

		/// <summary>
		/// Gets or sets the exception error code.
		/// </summary>
		public ReportProcessingError ErrorCode
		{
			// The code is kept as the enum name in Data, so a value cleared from Data or replaced
			// with a non-name string makes this getter throw.
			get { return (ReportProcessingError)Enum.Parse(typeof(ReportProcessingError), this.Data["ErrorCode"].ToString()); }
			set { this.Data["ErrorCode"] = value.ToString(); }
		}

		/// <summary>
		/// Gets or sets the extra data that may or may not be used by the ExceptionHandler.
		/// </summary>
		public string[] ErrorData
		{
			// Returns null until ErrorData is set; a non-array value placed in Data under this key
			// makes the cast throw.
			get { return (string[])this.Data["ErrorData"]; }
			set { this.Data["ErrorData"] = value; }
			
		}
	}

	/// <summary>
	/// Represents Data present report exception.
	/// </summary>
	[Serializable]
	public class ReportDataException: ReportException
	{
		public ReportDataException() { }
		public ReportDataException(string message): base(message) {}
		public ReportDataException(string message, Exception innerException): base(message, innerException) {}
		protected ReportDataException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// Represents report exception related to execution of Script Engines.
	/// </summary>
	[Serializable]
	public class ReportScriptException: ReportException
	{
		public ReportScriptException() { }
		public ReportScriptException(string message) : base(message) {}
		public ReportScriptException(string message, Exception innerException): base(message, innerException) {}
		protected ReportScriptException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
