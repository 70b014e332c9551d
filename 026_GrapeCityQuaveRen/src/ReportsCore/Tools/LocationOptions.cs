using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
	/// <summary>
	/// Where ReportCombiner places a report: the gap above it (added to the combiner's DefaultStep) and
	/// whether it starts on a new page.
	/// </summary>
	public struct LocationOptions
	{
		public Length Gap { get; set; }

		public bool PageBreakBefore { get; set; }
	}
}
