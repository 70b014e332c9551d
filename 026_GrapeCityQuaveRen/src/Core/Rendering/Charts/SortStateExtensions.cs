/*
 * Reads and flips the interactive sort of one expression within a scope by looking it up in the
 * scope's stored InteractiveSort entries.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class SortStateExtensions
	{
		public static SortState GetSortState(this InteractiveSortState sortState, int scopeId, ExpressionInfo sortExpression)
		{
			InteractiveSort[] sorts = sortState.Get(scopeId);
			if (sorts == null || sorts.Length == 0)
				return SortState.None;
			// The first entry whose expression compares equal with == counts.
			int index = Array.FindIndex(sorts, sort => sort.SortExpression == sortExpression);
			if (index < 0)
				return SortState.None;
			// Any direction other than Ascending is reported as Descending.
			if (sorts[index].Direction != SortDirection.Ascending)
				return SortState.Descending;
			return SortState.Ascending;
		}

		public static void ToggleSort(this InteractiveSortState sortState, ExpressionInfo sortExpression, string sortExpressionScope, int scopeId)
		{
			if (scopeId < 0)
				return;
			SortState current = GetSortState(sortState, scopeId, sortExpression);
			// Only Ascending flips to Descending; None and Descending both become Ascending, so
			// the first toggle sorts ascending. A negative scope ID makes the call do nothing.
			SortDirection direction = current == SortState.Ascending ? SortDirection.Descending : SortDirection.Ascending;
			sortState.Set(scopeId, new InteractiveSort(sortExpression, sortExpressionScope, direction));
		}
	}
}
