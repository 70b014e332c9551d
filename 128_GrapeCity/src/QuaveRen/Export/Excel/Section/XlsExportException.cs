using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Export.Excel.Section
{
	/// <summary>
	/// The exception that is thrown when an exception is caught while Exporting to Xls.
	/// </summary>
	[Serializable]
	public class XlsExportException : ApplicationException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="XlsExportException"/> class.
		/// </summary>
		/// <param name="message">Represents error message.</param>
		public XlsExportException(string message) : base (message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XlsExportException"/> class.
		/// </summary>
		/// <param name="message">Represents error message.</param>
		/// <param name="innerException">An exception that caused the current exception.</param>
		public XlsExportException(string message, Exception innerException) : base (message, innerException)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="XlsExportException"/> class.
		/// </summary>
		/// <param name="info">The serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		public XlsExportException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
