/*
 * Compiled program for a subreport item that, beyond the base item program, compiles the item's
 * NoRows text into a string evaluator.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
	internal sealed class SubreportProgram : ReportItemProgram<Subreport>
	{
		public readonly EvalFunc<string> NoRowsMessage;

		public SubreportProgram(IProgramServices services, Subreport item, GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content dataContent)
			: base(services, item, dataContent, null)
		{
			// The evaluator is compiled once in the constructor and kept in a readonly field, so
			// every later read of NoRowsMessage reuses it.
			this.NoRowsMessage = this.CompileExpression<string>(item.NoRows, string.Empty, false, null);
		}
	}
}
