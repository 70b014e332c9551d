using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents a set of report instance-related runtime properties.
	/// </summary>
	public interface IReportInformationService
	{
		/// <summary>
		/// Gets the execution time.
		/// </summary>
		DateTime ExecutionTime { get; }

		/// <summary>
		/// Gets the user ID.
		/// </summary>
		string UserID { get; }

		/// <summary>
		/// Gets the report language.
		/// </summary>
		string Language { get; }

		/// <summary>
		/// Gets the report folder.
		/// </summary>
		string ReportFolder { get; }

		/// <summary>
		/// Gets the name of report.
		/// </summary>
		string ReportName { get; }
	}
}
