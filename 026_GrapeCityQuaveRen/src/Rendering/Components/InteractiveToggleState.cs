/*
 * Tracks, per ReportItemKey, whether an item's visibility toggle has been flipped, which toggles
 * have no content, each item's parent toggles, and cached recursive hierarchy maps. A key must be
 * registered with SetInitialState before Toggle has any effect. Clone creates new dictionaries and
 * new flag objects, but the parent toggle lists and hierarchy maps are shared by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	public class InteractiveToggleState : ICloneable
	{
		private class ToggleState
		{
			/// <summary>
			/// True after an odd number of toggles since the key was registered.
			/// </summary>
			public bool IsChanged;
		}

		private readonly IDictionary<ReportItemKey, ToggleState> _toggleStates;

		private readonly IDictionary<ReportItemKey, IList<ReportItemKey>> _mapToggles;

		/// <summary>
		/// HasToggledContent returns true for any key not in this set, including keys never seen.
		/// </summary>
		private readonly HashSet<ReportItemKey> _emptyToggles;

		private readonly IDictionary<ReportItemKey, IDictionary<int, int>> _recursiveHierarchyMaps;

		public InteractiveToggleState()
		{
			_toggleStates = new Dictionary<ReportItemKey, ToggleState>();
			_mapToggles = new Dictionary<ReportItemKey, IList<ReportItemKey>>();
			_emptyToggles = new HashSet<ReportItemKey>();
			_recursiveHierarchyMaps = new Dictionary<ReportItemKey, IDictionary<int, int>>();
		}

		private InteractiveToggleState(InteractiveToggleState original)
		{
			_emptyToggles = new HashSet<ReportItemKey>(original._emptyToggles);
			_mapToggles = new Dictionary<ReportItemKey, IList<ReportItemKey>>(original._mapToggles);
			// Each ToggleState is copied too, so toggling in a clone leaves the original's flag alone.
			_toggleStates = original._toggleStates.ToDictionary(p => p.Key, p => new ToggleState { IsChanged = p.Value.IsChanged });
			_recursiveHierarchyMaps = new Dictionary<ReportItemKey, IDictionary<int, int>>(original._recursiveHierarchyMaps);
		}

		public void SetInitialState(ReportItemKey key)
		{
			// Registering an existing key keeps its flag, so replaying actions does not undo
			// earlier toggles.
			if (!_toggleStates.ContainsKey(key))
			{
				_toggleStates[key] = new ToggleState
				{
					IsChanged = false
				};
			}
		}

		public void Toggle(ReportItemKey key)
		{
			if (_toggleStates.TryGetValue(key, out ToggleState value))
			{
				value.IsChanged = !value.IsChanged;
			}
		}

		public bool HasToggledContent(ReportItemKey key)
		{
			return !_emptyToggles.Contains(key);
		}

		public void SetEmptyToggle(ReportItemKey toggleKey)
		{
			_emptyToggles.Add(toggleKey);
		}

		public bool IsToggleStateChanged(ReportItemKey toggleKey)
		{
			// An unregistered key reads as unchanged.
			return _toggleStates.ContainsKey(toggleKey) && _toggleStates[toggleKey].IsChanged;
		}

		public void CreateToggleMap(ReportItemKey reportItemKey, IList<ReportItemKey> parentToggles)
		{
			// The first map for a key wins; later calls with other parent lists are ignored.
			if (!_mapToggles.ContainsKey(reportItemKey))
			{
				_mapToggles[reportItemKey] = parentToggles;
			}
		}

		public IList<ReportItemKey> GetParentToggles(ReportItemKey key)
		{
			if (!_mapToggles.ContainsKey(key))
			{
				// Null, not an empty list, means no map was created for the key.
				return null;
			}
			return _mapToggles[key];
		}

		public IDictionary<int, int> GetOrCreateRecursiveHierarchyMap(ReportItemKey key, Func<IDictionary<int, int>> createMap)
		{
			// createMap runs only on the first request for a key; later calls return the cached
			// map and never call it.
			if (!_recursiveHierarchyMaps.ContainsKey(key))
			{
				_recursiveHierarchyMaps[key] = createMap();
			}
			return _recursiveHierarchyMaps[key];
		}

		public InteractiveToggleState Clone()
		{
			return new InteractiveToggleState(this);
		}

		object ICloneable.Clone()
		{
			return Clone();
		}
	}
}
