using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
	/// <summary>
	/// Specifies the severity of a log entry.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum LogEntrySeverity
	{
		/// <summary>
		/// Information.
		/// </summary>
		Info,
		/// <summary>
		/// Warning.
		/// </summary>
		Warning,
		/// <summary>
		/// Error.
		/// </summary>
		Error,
		/// <summary>
		/// Critical error.
		/// </summary>
		Critical
	}
}
