/*
 * Re-sorts an existing report data snapshot to match interactive sort actions. Each Sort action
 * whose item has a registered user sort toggles that sort in a fresh state. The result tree is
 * then rebuilt with that state, and the snapshot's data definition and aggregate tree are reused.
 */
namespace GrapeCity.QuaveRen.Rendering.DataProcessing
{
    using System.Collections.Generic;
    using Enterprise.Data.DataEngine;
    using Enterprise.Data.DataEngine.DataProcessing;
    using Rdl.Tools;
    using Core.Rendering.Charts;
    using Document;

    public static class ReportDataSnapshotExtensions
    {
        public static ReportDataSnapshot ApplyUserSort(this ReportDataSnapshot snapshot, 
            ReportStore reportStore, IEnumerable<ActionKey> actions, 
            DataParameter[] parameters = null, IReadOnlyDictionary<string, System.Func<CustomContextArgs, object>> customContext = null)
        {
            var state = new InteractiveSortState();
            // Toggles follow the order of the actions, so an item that appears twice is toggled
            // twice. Actions of other kinds, or with no matching user sort, are skipped.
            foreach (var action in actions)
            {
                if (action.Kind != ActionKind.Sort)
                    continue;

                var itemKey = action.ItemKey;
                var userSort = reportStore.SortItems.FindUserSort(itemKey);
                if (userSort == null)
                    continue;

                state.ToggleSort(userSort.SortExpression, userSort.SortExpressionScope, itemKey.ScopeId);
            }

            var rebuilt = DataTreeBuilder.RebuildResultTree(snapshot, parameters,
                (reportDef, dataParams) => DataTreeBuilder.CreateSnapshotEvaluationContext(reportStore.GetReport(reportDef.Name), dataParams, reportStore.ResourceLocator, null, customContext), state);

            return new ReportDataSnapshot(snapshot.ReportDataDefinition, snapshot.AggregateTree, rebuilt);
        }
    }
}
