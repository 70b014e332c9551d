/*
 * Holds the user's interactive state for a rendered report: toggle visibility flags, which toggles
 * govern each item, toggles with no content, cached recursive-hierarchy maps and per-scope
 * interactive sort directions. Apply turns an incoming action key into a toggle flip or a sort
 * change. Only sort changes raise StateChanged. Most registration methods keep the first value
 * stored for a key, so repeated render passes do not reset state the user has already changed.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal sealed class InteractiveStateStore
	{
		private readonly IDictionary<ReportItemKey, ToggleState> _toggleStates = new Dictionary<ReportItemKey, ToggleState>();
		private readonly IDictionary<ReportItemKey, IList<ReportItemKey>> _mapToggles = new Dictionary<ReportItemKey, IList<ReportItemKey>>();
		private readonly HashSet<ReportItemKey> _emptyToggles = new HashSet<ReportItemKey>();
		private readonly IDictionary<ReportItemKey, IDictionary<int, int>> _recursiveHierarchyMaps = new Dictionary<ReportItemKey, IDictionary<int, int>>();
		public Action StateChanged;
		public InteractiveStateStore() => SortStates = new InteractiveSortState();

		public InteractiveSortState SortStates
		{
			get;
			private set;
		}

		public SortState GetSortState(int scopeId, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo sortExpression)
		{
			// No stored sorts for the scope, or no entry for this expression, both mean the column
			// is unsorted.
			var sortStates = SortStates.Get(scopeId);
			if (sortStates == null || sortStates.Length == 0)
				return SortState.None;

			var index = Array.FindIndex(sortStates, f => f.SortExpression == sortExpression);
			if (index < 0)
				return SortState.None;
			return sortStates[index].Direction == GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.SortDirection.Asc
				? SortState.Ascending
				: SortState.Descending;
		}

		/// <summary>
		/// Cycles the direction: None or Descending becomes Ascending, Ascending becomes
		/// Descending, so the first click sorts ascending. A negative scope id, such as
		/// ReportItemKey.Null's -1, is ignored.
		/// </summary>
		public void ToggleSort(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo sortExpression, string sortExpressionScope, int scopeId)
		{
			if (scopeId < 0) return;
			var currentSortState = GetSortState(scopeId, sortExpression);
			var newDirection = currentSortState == SortState.Ascending ? GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.SortDirection.Desc : GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.SortDirection.Asc;
			SortStates.Set(scopeId, new InteractiveSort(sortExpression, sortExpressionScope, newDirection));
			if (StateChanged != null)
				StateChanged.Invoke();
		}

		/// <summary>
		/// IsChanged records whether the user flipped the toggle away from its initial state; an
		/// even number of flips returns it to false.
		/// </summary>
		private class ToggleState
		{
			public bool IsChanged;
		}

		public void SetInitialState(ReportItemKey key, string initialState)
		{
			// An existing entry is kept, so re-registering during a later render does not undo a
			// user's toggle.
			if (_toggleStates.ContainsKey(key)) return;
			_toggleStates[key] = new ToggleState { IsChanged = false };
		}

		public void Toggle(ReportItemKey key)
		{
			ToggleState state;
			// Unknown keys are ignored, which is why Apply creates the entry before calling this.
			if (_toggleStates.TryGetValue(key, out state))
				state.IsChanged = !state.IsChanged;
		}

		/// <summary>
		/// Keys not marked through SetEmptyToggle are treated as having content.
		/// </summary>
		public bool HasToggledContent(ReportItemKey key) => !_emptyToggles.Contains(key);

		public void SetEmptyToggle(ReportItemKey toggleKey) => _emptyToggles.Add(toggleKey);

		public bool IsToggleStateChanged(ReportItemKey toggleKey)
		{
			return _toggleStates.ContainsKey(toggleKey) && _toggleStates[toggleKey].IsChanged;
		}
		public void CreateToggleMap(ReportItemKey reportItemKey, IList<ReportItemKey> parentToggles)
		{
			// The first parent list registered for an item wins; later calls are ignored.
			if (!_mapToggles.ContainsKey(reportItemKey)) _mapToggles[reportItemKey] = parentToggles;
		}

		public IList<ReportItemKey> GetParentToggles(ReportItemKey key)
		{
			return _mapToggles.ContainsKey(key) ? _mapToggles[key] : null;
		}

		public IDictionary<int, int> GetOrCreateRecursiveHierarchyMap(ReportItemKey key, Func<IDictionary<int, int>> createMap)
		{
			// createMap runs only the first time a key is requested; later calls return the cached
			// map.
			if (!_recursiveHierarchyMaps.ContainsKey(key)) _recursiveHierarchyMaps[key] = createMap();
			return _recursiveHierarchyMaps[key];
		}

		public void Apply(ReportRenderingContext context, ActionKey actionKey)
		{
			var itemKey = actionKey.ItemKey;
			switch (actionKey.Kind)
			{
				case ActionKind.None:
					break;
				case ActionKind.Toggle:
					if (!_toggleStates.ContainsKey(itemKey))
					{
						_toggleStates[itemKey] = new ToggleState { IsChanged = false };
					}
					this.Toggle(itemKey);
					break;
				case ActionKind.Sort:
					var reportData = context.PageReport.Document.Data;
					// A sort action needs the textbox carrying the user sort; without one the
					// action is dropped.
					var textbox = context.ReportStore.SortItems.FindItem(itemKey);
					if (textbox?.UserSort == null)
					{
						break;
					}
					this.ToggleSort(textbox.UserSort.SortExpression, textbox.UserSort.SortExpressionScope, itemKey.ScopeId);
					break;
				default:
					// Action kinds not handled above are rejected.
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
