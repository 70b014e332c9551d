/*
 * Binds ReportItemBase to plain ReportItem definitions and their programs; deriving renderers only
 * forward a program and data scope to the base constructor.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal abstract class ReportItemRendererBase : ReportItemBase<ReportItem, IReportItemProgram<ReportItem>>
	{

		protected ReportItemRendererBase(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
		{
		}
	}
}
