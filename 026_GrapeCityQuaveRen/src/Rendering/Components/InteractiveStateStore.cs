/*
 * Holds a report's interactive state: sort choices and toggle state, both replaced with fresh
 * empty objects by Reset. Clone copies the toggle state through its own Clone and rebuilds the
 * sort state entry by entry. Keys added to or removed from the copy therefore leave the original
 * alone, though the InteractiveSort arrays are added as the same references.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	public sealed class InteractiveStateStore : ICloneable
	{
		public InteractiveSortState SortStates { get; private set; }

		public InteractiveToggleState ToggleStates { get; private set; }

		public InteractiveStateStore()
		{
			SortStates = new InteractiveSortState();
			ToggleStates = new InteractiveToggleState();
		}

		private InteractiveStateStore(InteractiveStateStore original)
		{
			ToggleStates = original.ToggleStates.Clone();
			SortStates = new InteractiveSortState();
			foreach (KeyValuePair<int, InteractiveSort[]> sortState in original.SortStates)
			{
				SortStates.Add(sortState.Key, sortState.Value);
			}
		}

		public void Reset()
		{
			SortStates = new InteractiveSortState();
			ToggleStates = new InteractiveToggleState();
		}

		public InteractiveStateStore Clone()
		{
			return new InteractiveStateStore(this);
		}

		object ICloneable.Clone()
		{
			return Clone();
		}
	}
}
