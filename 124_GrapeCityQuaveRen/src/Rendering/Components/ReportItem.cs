/*
 * Fixes the generic report item base to the page report model's item and program types.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using PageReport = GrapeCity.QuaveRen.PageReportModel.Report;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal abstract class ReportItem : ReportItem<PageReportModel.ReportItem, IReportItemProgram<PageReportModel.ReportItem>>
	{
		protected ReportItem(IReportItemProgram<PageReportModel.ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
		{
		}
	}
}
