using System;
#if DEBUG
#endif

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer
{
	/// <summary>
	/// Represents an error when a report file is not found.
	/// </summary>
	public class ReportNotFoundException : Exception
	{
		/// <summary>
		/// Represents an error when a report file is not found.
		/// </summary>
		public ReportNotFoundException() { }
	}
}
