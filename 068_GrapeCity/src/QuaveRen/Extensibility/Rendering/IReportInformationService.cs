using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Interface for report information service.
	/// </summary>
	public interface IReportInformationService
	{
		/// <summary>
		/// Gets the report execution time.
		/// </summary>
		DateTime ExecutionTime { get; set; }

		/// <summary>
		/// Gets the content of &lt;UserID&gt; element of report document map. 
		/// </summary>
		string UserID { get; }

		/// <summary>
		/// Gets the content of &lt;Language&gt; element of report document map. 
		/// </summary>
		string Language { get; }

		/// <summary>
		/// Gets the content of &lt;ReportFolder&gt; element of report document map. 
		/// </summary>
		string ReportFolder { get; }

		/// <summary>
		/// Gets the content of &lt;ReportName&gt; element of report document map. 
		/// </summary>
		string ReportName { get; }
	}
}
