/*
 * Line adds nothing to its base and passes its program and data scope straight to
 * ReportItemRendererBase.
 */
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal sealed class Line : ReportItemRendererBase, ILine
	{
		public Line(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
		{
		}
	}
}
