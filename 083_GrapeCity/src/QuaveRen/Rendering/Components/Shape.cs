/*
 * A sealed shape item that adds nothing to ShapeBase and passes its compiled program and data
 * scope straight to it.
 */
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	[DoNotObfuscate]
	internal sealed class Shape : ShapeBase
	{
		public Shape(IReportItemProgram<PageReportModel.ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
		{
		}
	}
}
