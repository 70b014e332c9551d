/*
 * Precompiles a table row's evaluators: the row's Hidden expression always, and the details
 * grouping label only when the table has details.
 */
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class RowRenderState
	{
		public readonly EvalFunc<bool> Hidden;
		public readonly EvalFunc<string> GroupingLabel;
		
		public RowRenderState(PageReportModel.TableRow definition, PageReportModel.Table tableDef)
		{
			Hidden = definition.Visibility.Hidden.CompileBool();

			// Without details, GroupingLabel stays null, so callers must check it.
			if (tableDef.Details != null)
				GroupingLabel = tableDef.Details.Grouping.Label.CompileString();

		}
	}
}
