/*
 * Replays recorded user actions onto an interactive state store, one key at a time in the order
 * given.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	public static class InteractiveStateStoreExtensions
	{
		public static void ApplyMany(this InteractiveStateStore store, ReportStore reportStore, IEnumerable<ActionKey> keys)
		{
			// A null key sequence leaves the store unchanged.
			if (keys == null)
			{
				return;
			}
			foreach (ActionKey key in keys)
			{
				store.Apply(reportStore, key);
			}
		}

		public static void Apply(this InteractiveStateStore store, ReportStore reportStore, ActionKey actionKey)
		{
			ReportItemKey itemKey = actionKey.ItemKey;
			switch (actionKey.Kind)
			{
			case ActionKind.Toggle:
				// The key is registered first because Toggle ignores unknown keys; registering
				// never resets an existing flag, so two toggle actions for one item restore its
				// initial state.
				store.ToggleStates.SetInitialState(itemKey);
				store.ToggleStates.Toggle(itemKey);
				break;
			case ActionKind.Sort:
			{
				UserSort userSort = reportStore.SortItems.FindUserSort(itemKey);
				// A sort action whose item has no user sort in the report store is skipped
				// silently.
				if (userSort != null)
				{
					store.SortStates.ToggleSort(userSort.SortExpression, userSort.SortExpressionScope, itemKey.ScopeId);
				}
				break;
			}
			case ActionKind.None:
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
		}
	}
}
