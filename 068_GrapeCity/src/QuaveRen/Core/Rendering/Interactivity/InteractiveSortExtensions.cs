/*
 * Extension methods that read and flip the interactive sort stored for a scope in
 * InteractiveSortState. GetSortState finds the sort entry for a scope whose expression matches and
 * reports its direction. ToggleSort uses that result to pick the opposite direction, then writes a
 * single new sort back with Set.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	internal static class InteractiveSortExtensions
	{
		public static SortState GetSortState(this InteractiveSortState sortState, int scopeId, ExpressionInfo sortExpression)
		{
			InteractiveSort[] array = sortState.Get(scopeId);
			if (array == null || array.Length == 0)
			{
				return SortState.None;
			}
			// The first entry whose expression is == to sortExpression is used; if none matches,
			// the result is None.
			int index = Array.FindIndex<InteractiveSort>(array, (InteractiveSort f) => f.SortExpression == sortExpression);
			if (index < 0)
			{
				return SortState.None;
			}
			SortDirection direction = array[index].Direction;
			// Any direction other than Descending is reported as Ascending.
			if (direction != SortDirection.Descending)
			{
				return SortState.Ascending;
			}
			return SortState.Descending;
		}

		public static void ToggleSort(this InteractiveSortState sortState, ExpressionInfo sortExpression, string sortExpressionScope, int scopeId)
		{
			// A negative scope id records nothing.
			if (scopeId < 0)
			{
				return;
			}
			SortState currentState = sortState.GetSortState(scopeId, sortExpression);
			// Ascending becomes Descending, and Descending or None becomes Ascending, so repeated
			// toggles go None→Ascending→Descending→Ascending.
			SortDirection direction = (currentState == SortState.Ascending) ? SortDirection.Descending : SortDirection.Ascending;
			sortState.Set(scopeId, new InteractiveSort(sortExpression, sortExpressionScope, direction));
		}
	}
}
