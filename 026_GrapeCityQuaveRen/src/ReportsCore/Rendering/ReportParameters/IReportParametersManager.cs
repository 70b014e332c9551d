using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters
{
	/// <summary>
	/// Written from its callers and implementers (ReportParametersManager, ReportParametersManager2, ReportProcessor,
	/// DataTreeBuilder): the run-time parameters of a page report and the two refresh steps the processor calls.
	/// </summary>
	public interface IReportParametersManager
	{
		ParameterCollection Parameters { get; }
		void ValidateQueryParameters();
		void RefreshParameterData();
	}
}
