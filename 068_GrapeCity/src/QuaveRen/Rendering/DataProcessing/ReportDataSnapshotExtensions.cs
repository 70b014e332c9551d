/*
 * Re-sorts an existing report data snapshot by replaying interactive sort toggles: toggle-sort
 * actions whose item has a user sort definition are applied in order to a sort state, and the
 * result tree is rebuilt with it while the definition and aggregate tree are reused.
 */
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing
{
	public static class ReportDataSnapshotExtensions
	{
		public static ReportDataSnapshot ApplyUserSort(this ReportDataSnapshot snapshot, ReportStore reportStore, IEnumerable<ActionKey> actions, DataParameter[] parameters = null, IReadOnlyDictionary<string, System.Func<CustomContextArgs, object>> customContext = null)
		{
			var sortState = new InteractiveSortState();

			foreach (var action in actions)
			{
				// Other action kinds and items without a user sort definition are ignored.
				if (action.Kind != ActionKind.ToggleSort)
					continue;

				var itemKey = action.ItemKey;

				var userSort = reportStore.SortItems.FindUserSort(itemKey);
				if (userSort == null)
					continue;

				sortState.ToggleSort(userSort.SortExpression, userSort.SortExpressionScope, itemKey.ScopeId);
			}
			// The evaluation context factory looks up the report in the store by the definition's
			// name.
			var sortingTree = DataTreeBuilder.RebuildResultTree(snapshot, parameters,
				(reportDef, dataParams) =>
					DataTreeBuilder.CreateSnapshotEvaluationContext(reportStore.GetReport(reportDef.Name), dataParams,
						reportStore.ResourceLocator, customContext: customContext), sortState);
			return new ReportDataSnapshot(snapshot.ReportDataDefinition, snapshot.AggregateTree, sortingTree, null, 1);
		}
	}
}
